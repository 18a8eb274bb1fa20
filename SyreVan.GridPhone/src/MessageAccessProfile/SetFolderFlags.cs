/*
 * Folder-change flags; UpOneLevel | PreventDirectoryCreation is 0x03.
 */
namespace SyreVan.GridPhone.MessageAccessProfile
{
    [System.Flags]
    public enum SetFolderFlags : byte
    {
        UpOneLevel = 0x01,
        PreventDirectoryCreation = 0x02,
    }
}
