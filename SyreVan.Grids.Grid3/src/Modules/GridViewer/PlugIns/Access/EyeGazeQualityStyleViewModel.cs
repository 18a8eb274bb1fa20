/*
 * Cell style whose background colour follows an eye gaze quality. While Quality holds a value, the
 * background is the colour EyeGazeColours gives for it; otherwise it is the base style colour.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access
{
    public class EyeGazeQualityStyleViewModel : CellStyleContentViewModel
    {
        private MonitorInfoQuality? _quality;

        public EyeGazeQualityStyleViewModel(GridSetStyleViewModel basedOnStyle, StyleCellContent model)
            : base(basedOnStyle, model) { }

        /// <summary>
        /// Quality is listed as a dependency so that a new quality also counts as a background
        /// change. A colour set while Quality has a value is stored in the base but not shown until
        /// Quality becomes null.
        /// </summary>
        [DependsOn(nameof(BasedOnCellStyle), nameof(IsBackgroundColorOverride), nameof(Quality))]
        public override Color BackgroundColor
        {
            get
            {
                if (Quality != null)
                {
                    return EyeGazeColours.ToColor(Quality.Value);
                }

                return base.BackgroundColor;
            }
            set
            {
                base.BackgroundColor = value;
                NotifyOfPropertyChange(nameof(BackgroundColor));
            }
        }

        public MonitorInfoQuality? Quality
        {
            get { return _quality; }
            set
            {
                _quality = value;
                NotifyOfPropertyChange(nameof(Quality));
            }
        }
    }
}
