/*
 * View model for a caption-and-image cell that exposes the keyboard layout of the active thread
 * through KeyboardId, which raises a property change only when the value differs. With a plug-in,
 * it refreshes on a one-second timer and on each layout-change event. Without one, it reads the
 * value once at construction.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Services;
using System;
using System.Threading.Tasks;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    /// <summary>
    /// Supports presentation of CaptionAndImageCellContent cells having
    /// an associated CurrentKeyboardLanguageCellContent live content.
    /// </summary>
    public class CurrentKeyboardImageContentViewModel : CellEditableCaptionContentViewModel
    {
        private readonly IComputerControlImplementation _computerControl;
        private int _keyboardId;

        public static ICellCaptionAndImageContentViewModel Create(ComputerControlPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            return new CurrentKeyboardImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage);
        }

        public int KeyboardId
        {
            get => _keyboardId;

            set
            {
                if (_keyboardId != value)
                {
                    _keyboardId = value;
                    NotifyOfPropertyChange(nameof(KeyboardId));
                }
            }
        }

        public CurrentKeyboardImageContentViewModel(ComputerControlPlugIn plugIn, CaptionAndImageCellContent captionAndImageContent)
            : base(captionAndImageContent)
        {
            // Resolved from the global service container; the timer, the event handler and the
            // single read all use it.
            _computerControl = ServiceContainer.GlobalInstance.GetServiceOrDefault<IComputerControlImplementation>();
            if (plugIn != null)
            {
                // The timer is disposed with this view model, which stops the polling.
                AddDisposable(new DisposableTimer(UpdateKeyboardId, TimeSpan.FromMilliseconds(1000)));
                AddDisposableEventHandler(
                    h => _computerControl.Keyboards.KeyboardLayoutChanged += h,
                    h => _computerControl.Keyboards.KeyboardLayoutChanged -= h,
                    (sender, args) => Task.Delay(10).ContinueWith(t => UpdateKeyboardId()));
            }
            else
            {
                UpdateKeyboardId();
            }
        }

        private void UpdateKeyboardId()
        {
            KeyboardId = _computerControl.Keyboards.KeyboardForActiveThread;
        }
    }
}
