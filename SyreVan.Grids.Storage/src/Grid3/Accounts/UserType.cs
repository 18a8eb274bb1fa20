/*
 * User kinds. EditOnlyUser, Primary and Standard are aliases for the values 2, 0 and 1.
 */
namespace SyreVan.Grids.Storage.Grid3.Accounts
{
    public enum UserType
    {
        PrimaryUser,
        LocalUser,
        RemoteEditingUser,
        Management, DemoUser, DropboxUser, EditOnlyUser = RemoteEditingUser,
        Primary = PrimaryUser, Standard = LocalUser
    }
}
