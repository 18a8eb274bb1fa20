/*
 * Classifies sync files as any file or a grid set; GridSet is an alias of Gridset.
 */
namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    public enum FileType
    {
        Any,
        Gridset,
        GridSet = Gridset
    }
}
