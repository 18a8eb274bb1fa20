/*
 * Holds the two values a distance indicator cell binds to: whether to draw in the
 * positioning-guide style, and the latest normalized distance, which may be null.
 */
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;

public class DistanceIndicatorContentViewModel : CellEditableCaptionContentViewModel
{
    private bool _usePositioningGuideStyle;
    private double? _normalizedDistance;

    public DistanceIndicatorContentViewModel(CaptionAndImageCellContent model)
        : base(model)
    {
    }

    public bool UsePositioningGuideStyle
    {
        get => _usePositioningGuideStyle;
        set
        {
            // Change notification is raised on every set, even when the value is unchanged.
            _usePositioningGuideStyle = value;
            NotifyOfPropertyChange();
        }
    }

    public double? NormalizedDistance
    {
        get => _normalizedDistance;
        set
        {
            _normalizedDistance = value;
            NotifyOfPropertyChange();
        }
    }
}
