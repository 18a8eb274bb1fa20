/*
 * Cell view model that shows the current screen brightness. It reads the value from the global
 * IBrightness service at construction and updates it on each BrightnessChanged event.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;

public class BrightnessImageContentViewModel : CellEditableCaptionContentViewModel
{
    private int? _brightness;

    public int? Brightness
    {
        get => _brightness;
        protected set
        {
            // Notification fires only when the value actually changes, so repeated equal readings
            // don't refresh bindings.
            if (_brightness != value)
            {
                _brightness = value;
                NotifyOfPropertyChange(nameof(Brightness));
            }
        }
    }

    public virtual ISymbol SourceImage => new LibrarySymbol("[GRID3X]brightness.wmf");

    public BrightnessImageContentViewModel(CaptionAndImageCellContent captionAndImageContent) : base(captionAndImageContent)
    {
        var brightnessMonitor = ServiceContainer.GlobalInstance.GetService<IBrightness>();

        // The handler is subscribed before the initial read, so a change arriving in between still
        // updates the value.
        AddDisposableEventHandler<EventHandler<ValueEventArgs<int>>>(h => brightnessMonitor.BrightnessChanged += h, h => brightnessMonitor.BrightnessChanged -= h, OnBrightnessChanged);

        Brightness = brightnessMonitor.Brightness;
    }

    private void OnBrightnessChanged(object? sender, ValueEventArgs<int> e) => Brightness = e.Value;
}
