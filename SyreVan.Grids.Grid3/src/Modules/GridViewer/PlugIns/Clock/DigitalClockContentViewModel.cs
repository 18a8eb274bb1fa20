/*
 * Digital clock cell content. Its caption is the current local time of day, formatted with a
 * culture-specific format string, and it asks for a caption refresh on an interval of 1000. Create
 * builds it from the fabrication parameters and wraps it as a "Clock.Digital" special cell.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Clock
{
    public class DigitalClockContentViewModel : CellProgrammaticCaptionAndImageContentViewModel
    {
        private readonly string _dateTimeFormat;

        /// <summary>
        /// Keeps only the time of day by placing its ticks on the first day of year 1. For example,
        /// 14:05:09 with "HH:mm:ss" gives "14:05:09", and any date part in the format shows that
        /// first day.
        /// </summary>
        public string TimeCaption => new DateTime(DateTime.Now.TimeOfDay.Ticks).ToString(_dateTimeFormat);

        public override string Caption => TimeCaption;

        public override bool CaptionRequiresRefresh => true;

        public override int CaptionRefreshInterval => 1000;

        public DigitalClockContentViewModel(string dateTimeFormat, CaptionAndImageCellContent captionAndImageContent)
            : base(captionAndImageContent)
        {
            _dateTimeFormat = dateTimeFormat;
        }

        public static CellContentViewModel Create(ClockPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            // A null model passes null caption-and-image content to the base.
            var contentViewModel = new DigitalClockContentViewModel(parameters.CultureInfo.GetDigitalClockFormatString(), parameters.Model?.CaptionAndImage);

            return new CellContentViewModel(CellType.Special, "Clock.Digital", null, contentViewModel, parameters.Style, parameters.Commands, null);
        }
    }
}
