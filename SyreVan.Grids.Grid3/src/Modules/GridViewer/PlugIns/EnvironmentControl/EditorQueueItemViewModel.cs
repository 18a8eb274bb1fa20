/*
 * A queue entry that shows only an image: it passes a null name to the base QueueItemViewModel.
 */
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class EditorQueueItemViewModel : QueueItemViewModel
    {
        public EditorQueueItemViewModel(ISymbol image)
            : base(null, image)
        {
        }
    }
}
