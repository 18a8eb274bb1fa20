/*
 * Backs the environment control action-queue live cell, exposing a queue of QueueItemViewModel
 * entries and whether that queue has any. When it has a plug-in, it shares the plug-in's Actions
 * collection, so items added there appear here. When the plug-in is null, it fills its own
 * collection with three image-only sample entries. A collection-changed handler raises a HasItems
 * change notification whenever the queue changes.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class EnvironmentControlLiveCellViewModel : LiveCellContentViewModel
    {
        #region Constructors

        public EnvironmentControlLiveCellViewModel(EnvironmentControlPlugIn plugIn, CellStyleContentViewModel styleContent,
            ICellCommandsContentViewModel commandsContent, CaptionAndImageCellContent captionAndImageContent) :
                base("EnvironmentControl", null, CellBackgroundShape.Rectangle, styleContent,
                    commandsContent, new CellFixedCaptionAndImageContentViewModel(captionAndImageContent))
        {
            // A null plug-in gets three EditorQueueItemViewModel entries, each with an image and
            // no name.
            if (plugIn == null)
            {
                _actions = new ObservableCollection<QueueItemViewModel>();
                _actions.Add(new EditorQueueItemViewModel(new LibrarySymbol("[GRID3X]1.wmf")));
                _actions.Add(new EditorQueueItemViewModel(new LibrarySymbol("[GRID3X]2.wmf")));
                _actions.Add(new EditorQueueItemViewModel(new LibrarySymbol("[GRID3X]3.wmf")));
            }
            else
                _actions = plugIn.Actions;
            // The add and remove delegates are supplied together with the handler. Without this
            // subscription, bindings to HasItems would not refresh when items are added or
            // removed.
            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(
                handler => _actions.CollectionChanged += handler,
                handler => _actions.CollectionChanged -= handler, HandleCollectionChanged);
        }

        #endregion

        #region Properties

        readonly ObservableCollection<QueueItemViewModel> _actions;

        public ObservableCollection<QueueItemViewModel> Actions { get { return _actions; } }

        /// <summary>
        /// A new symbol object is created on every read.
        /// </summary>
        public ISymbol EmptySymbol => new LibrarySymbol("[GRID3X]ecu.wmf");

        public bool HasItems
        {
            // The value is computed on each read, so bindings depend on HandleCollectionChanged to
            // learn that it changed.
            get { return Actions.Any(); }
        }

        #endregion

        #region Methods

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            NotifyOfPropertyChange("HasItems");
        }

        #endregion
    }
}
