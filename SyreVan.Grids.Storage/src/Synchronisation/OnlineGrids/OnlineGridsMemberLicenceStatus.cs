/*
 * A member licence is either valid or deleted; Valid is 0 and so is the default value.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public enum OnlineGridsMemberLicenceStatus
    {
        Valid,

        Deleted,
    }
}
