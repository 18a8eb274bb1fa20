/*
 * A folder source that passes an empty extension list, so no file is filtered out, and no
 * CompareInfo, so files keep default string ordering.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public class EmbeddedFileMediaFolderSource : FileSystemMediaFolderSource
    {
        public EmbeddedFileMediaFolderSource()
            : base(new string[0], null)
        {
        }
    }
}
