/*
 * Shows a messaging plug-in's current content in a live cell. With a plug-in, it follows the
 * plug-in's content stack: each change there raises a property change for CurrentContent, which
 * reads the top of the stack again. Without one, it makes a single example content in the
 * constructor and keeps it.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells
{
    /// <summary>
    /// A live cell that shows what is current in its messaging plug-in's content stack; with no plug-in (in the editor)
    /// it shows an example instead.
    /// </summary>
    public abstract class LiveCellContentStackViewModel<T> : LiveCellContentViewModel where T : MessageLiveCellContentViewModelBase
    {
        private readonly MessagingPlugIn _plugIn;
        private readonly T _editModeContent;

        protected LiveCellContentStackViewModel(MessagingPlugIn plugIn, string language, string cellSubType, TextProcessor textProcessor,
            CellStyleContentViewModel styleContent, ICellCommandsContentViewModel commandsContent, CaptionAndImageCellContent captionAndImageContent)
            : base(cellSubType, null, null, styleContent, commandsContent, new CellFixedCaptionAndImageContentViewModel(captionAndImageContent ?? new CaptionAndImageCellContent()))
        {
            _plugIn = plugIn;
            if (plugIn == null)
            {
                // The example is added to this cell's disposables. CreateEditModeViewModel must
                // return a T, or the cast throws.
                _editModeContent = (T)AddDisposable(CreateEditModeViewModel(language, textProcessor));
            }
            else
            {
                // The event's argument, the content that was current before, is not used: any
                // change only prompts views to read CurrentContent again.
                AddDisposableEventHandler<EventHandler<MessageLiveCellContentViewModelBase>>(
                    h => plugIn.ContentStack.CurrentContentChanged += h,
                    h => plugIn.ContentStack.CurrentContentChanged -= h,
                    (s, e) => NotifyOfPropertyChange(nameof(CurrentContent)));
            }
        }

        /// <summary>
        /// With a plug-in, a top of the stack that isn't a T gives null instead of throwing.
        /// </summary>
        public T CurrentContent => _plugIn == null ? _editModeContent : _plugIn.ContentStack.CurrentContent as T;

        protected abstract MessageLiveCellContentViewModelBase CreateEditModeViewModel(string language, TextProcessor textProcessor);
    }
}
