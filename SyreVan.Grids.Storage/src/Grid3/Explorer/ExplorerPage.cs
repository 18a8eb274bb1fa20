/*
 * Observable, XML-serialisable page of explorer entries, declared to hold grid sets and folders,
 * which refuses a second grid set whose name is equal ignoring case.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Explorer
{
    [XmlType("ExplorerPage")]
    [XmlInclude(typeof(GridSetItem))]
    [XmlInclude(typeof(FolderItem))]
    public class ExplorerPage : ObservableCollection<ExplorerItem>
    {
        public bool ContainsMatch(GridSetItem gridSet)
        {
            return this.OfType<GridSetItem>()
                .Any(g => g.Matches(gridSet, System.StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Add and Insert both end up here, so a duplicate grid set is dropped without an
        /// exception, while folders and other entries are always inserted.
        /// </summary>
        protected override void InsertItem(int index, ExplorerItem item)
        {
            var gridSet = item as GridSetItem;

            if (gridSet == null || !ContainsMatch(gridSet))
                base.InsertItem(index, item);
        }
    }
}
