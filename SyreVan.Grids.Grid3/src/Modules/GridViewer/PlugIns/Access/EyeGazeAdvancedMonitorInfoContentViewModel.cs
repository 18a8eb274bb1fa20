/*
 * Holds the latest advanced monitor reading for a live cell and exposes its text for display,
 * raising change notification each time a reading is assigned.
 */
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;

public class EyeGazeAdvancedMonitorInfoContentViewModel : CellEditableCaptionContentViewModel
{
    private AdvanceMonitorInfoValue _info;

    public EyeGazeAdvancedMonitorInfoContentViewModel(CaptionAndImageCellContent model)
        : base(model)
    {
    }

    public AdvanceMonitorInfoValue Info 
    {
        get => _info;
        set
        {
            _info = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Tied to Info through DependsOn; a null Info yields null text.
    /// </summary>
    [DependsOn(nameof(Info))]
    public string DisplayText => Info?.Text;
}
