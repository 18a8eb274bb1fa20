/*
 * Shows a live date cell whose caption is recomputed from the current time on every read. It uses
 * a fixed format string and a culture supplied by a delegate. It always asks for a caption refresh
 * at an interval of 1000. Create maps a DateFormatType to both the format pattern and the live
 * cell ID.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.PlugIns.Clock;
using SyreVan.Grids.Storage.PlugIns.Clock.LiveCells;
using System;
using System.Globalization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Clock
{
    public class DateTimeContentViewModel : CellProgrammaticCaptionAndImageContentViewModel
    {
        private readonly string _dateTimeFormat;
        /// <summary>
        /// Held as a delegate, so the culture is read again on each caption read; Create supplies
        /// one that returns the fabrication parameters' culture.
        /// </summary>
        private readonly Func<CultureInfo> _getCurrentCulture;

        public override string Caption
        {
            get
            {
                // This maintains the programmatic label for AT as the local format of the date or time.
                return DateTime.Now.ToString(_dateTimeFormat, _getCurrentCulture().DateTimeFormat);
            }
        }

        /// <summary>
        /// Always true, because the text depends on the clock and not on stored content.
        /// </summary>
        public override bool CaptionRequiresRefresh
        {
            get { return true; }
        }

        public override int CaptionRefreshInterval
        {
            get { return 1000; }
        }

        public DateTimeContentViewModel(Storage.Grid3.Grids.CaptionAndImageCellContent captionAndImageContent, string dateTimeFormat, Func<CultureInfo> getCurrentCulture)
            : base(captionAndImageContent)
        {
            // A null or empty format falls back to "d", the standard short date pattern of the
            // supplied culture.
            _dateTimeFormat = string.IsNullOrEmpty(dateTimeFormat) ? "d" : dateTimeFormat;
            _getCurrentCulture = getCurrentCulture;
        }

        public static CellContentViewModel Create(LiveCellFabricationParameters parameters, DateFormatType dateFormat)
        {
            var contentViewModel = new DateTimeContentViewModel(parameters.Model?.CaptionAndImage, DateFormat.GetFormat(dateFormat), () => parameters.CultureInfo);
            // The cell ID comes from the date format type, so each of the six registered date
            // cells keeps its own identity although they share this class.
            return new CellContentViewModel(Storage.Grid3.Grids.CellType.LiveCell, ClockConstants.GetClockLiveCellID(dateFormat), null, contentViewModel, parameters.Style, parameters.Commands, null);
        }
    }
}
