/*
 * View model for a circular live cell that shows the current media item of a media plug-in. With a
 * plug-in, it subscribes to MediaChanged and shows the plug-in's current media. Without one, it
 * shows the fixed edit-mode content. A null item is replaced by a NoMediaViewModel that carries
 * the cell's symbol. The view model owns whichever item it shows and disposes it when the item is
 * replaced or the cell is disposed.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Symbols;
using LiveCellContentViewModel = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells.LiveCellContentViewModel;
using CellFixedCaptionAndImageContentViewModel = SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage.CellFixedCaptionAndImageContentViewModel;
using CellStyleContentViewModel = SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CellStyleContentViewModel;
using ICellCommandsContentViewModel = SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands.ICellCommandsContentViewModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public class MediaLiveCellViewModel : LiveCellContentViewModel
    {
        private readonly MediaPlugInBase _mediaPlayerPlugIn;
        private readonly ISymbol _liveCellSymbol;
        private MediaItemViewModel _media;
        private bool _reverseIntroAnimation;

        internal MediaLiveCellViewModel(MediaPlugInBase mediaPlayerPlugIn,
                                        string liveCellId,
                                        ISymbol symbol,
                                        MediaItemViewModel editModeContent,
                                        CellStyleContentViewModel styleContent,
                                        ICellCommandsContentViewModel commandsContent,
                                        CaptionAndImageCellContent captionAndImageContent)
            : base(liveCellId,
                   null,
                   CellBackgroundShape.Circle,
                   styleContent,
                   commandsContent,
                   new CellFixedCaptionAndImageContentViewModel(captionAndImageContent),
                   null)
        {
            _liveCellSymbol = symbol;

            // A null plug-in means edit mode: no subscription is made, and the supplied content is
            // shown once.
            if (mediaPlayerPlugIn != null)
            {
                _mediaPlayerPlugIn = mediaPlayerPlugIn;
                _mediaPlayerPlugIn.MediaChanged += OnMediaChanged;
                // Calling the handler directly shows the current state straight away, without
                // waiting for the first event. Passing false keeps the intro animation in its
                // forward direction.
                OnMediaChanged(null, new MediaItemEventArgs(_mediaPlayerPlugIn.CurrentMedia, false));
            }
            else
            {
                OnMediaChanged(null, new MediaItemEventArgs(editModeContent, false));
            }
        }

        public MediaItemViewModel Media
        {
            get => _media;
            // Assigning disposes the previous item, so an item that has been replaced must not be
            // used again by anyone else.
            set
            {
                _media?.Dispose();
                _media = value;
                NotifyOfPropertyChange(nameof(Media));
            }
        }

        public bool ReverseIntroAnimation
        {
            get => _reverseIntroAnimation;
            set
            {
                _reverseIntroAnimation = value;
                NotifyOfPropertyChange(nameof(ReverseIntroAnimation));
            }
        }

        /// <summary>
        /// ReverseIntroAnimation is set before Media, so that the direction is already known when
        /// the new item raises its change notification.
        /// </summary>
        private void OnMediaChanged(object sender, MediaItemEventArgs args)
        {
            ReverseIntroAnimation = args.IsPrevious;
            Media = args.Item ?? new NoMediaViewModel(_liveCellSymbol);
        }

        /// <summary>
        /// Disposes the current item and unsubscribes from the plug-in, so that this cell is no
        /// longer reached by further MediaChanged events.
        /// </summary>
        protected override void OnDispose()
        {
            _media?.Dispose();
            if (_mediaPlayerPlugIn != null)
            {
                _mediaPlayerPlugIn.MediaChanged -= OnMediaChanged;
            }

            base.OnDispose();
        }
    }
}
