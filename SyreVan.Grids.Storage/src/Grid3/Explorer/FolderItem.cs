/*
 * Named folder entry that owns a list of explorer pages, each laid out as 4 columns by 3 rows.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Grid3.Explorer
{
    public class FolderItem : ExplorerItem
    {
        /// <summary>
        /// 4 columns × 3 rows gives 12 entries per page.
        /// </summary>
        public static int MaxItems { get { return Columns * Rows; } }

        #region Page Size

        public const int Columns = 4;
        public const int Rows = 3;

        #endregion

        public List<ExplorerPage> Pages { get; set; }

        public FolderItem()
        {
            Pages = new List<ExplorerPage>();
        }

        public FolderItem(string name)
            : this()
        {
            Name = name;
        }
    }
}
