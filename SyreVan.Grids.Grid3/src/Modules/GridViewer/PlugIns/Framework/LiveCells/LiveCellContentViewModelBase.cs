using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells
{
    /// <summary>A view model that a live cell shows as its content (a list of messages, a phone, a document...).</summary>
    public abstract class LiveCellContentViewModelBase : ViewModelBase
    {
        /// <summary>Whether this content is the one its plug-in is working on (e.g. the open document).</summary>
        public bool IsEnabled { get; private set; }

        public void Enable()
        {
            IsEnabled = true;
            NotifyOfPropertyChange(nameof(IsEnabled));
        }

        public void Disable()
        {
            IsEnabled = false;
            NotifyOfPropertyChange(nameof(IsEnabled));
        }
    }
}
