/*
 * Keeps an analogue clock cell in step with the local time. It exposes angles for the hour and
 * minute hands and an accessible caption built from the current time of day. Create builds it with
 * the digital clock format for the viewer's culture and with the cell model's caption and image
 * content, which is null when there is no model. It then wraps it in a live cell view model tagged
 * "Clock.Analogue".
 */
using System;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Clock.LiveCells;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Clock
{
    public class AnalogueClockImageContentViewModel : CellEditableCaptionContentViewModel
    {
        private readonly string _dateTimeFormat;

        /// <summary>
        /// TotalHours keeps its fraction, so the hour hand moves smoothly at 30 degrees per hour,
        /// for example 15:30 gives 15.5 * 30 = 465, which equals 105 after a full turn; afternoon
        /// values are above 360.
        /// </summary>
        public double HourOrientation { get { return DateTime.Now.TimeOfDay.TotalHours * 360.0 / 12.0; } }
        /// <summary>
        /// Minutes is the whole-minute component, so the hand jumps 6 degrees per minute and
        /// ignores seconds, for example 30 minutes gives 180.
        /// </summary>
        public double MinuteOrientation { get { return DateTime.Now.TimeOfDay.Minutes * 360.0 / 60.0; } }

        public override string ReadCaption
        {
            get
            {
                // The read property is the label for AT.
                // We need to return the formatted caption here to keep an AT caption up to date.
                var dateTime = new DateTime(DateTime.Now.TimeOfDay.Ticks);
                // The DateTime is built from time-of-day ticks only, so its date part is the
                // minimum date and only the time fields of the format carry meaning.
                return dateTime.ToString(_dateTimeFormat);
            }
        }

        public AnalogueClockImageContentViewModel(string dateTimeFormat, CaptionAndImageCellContent captionAndImageContent)
            : base(captionAndImageContent)
        {
            _dateTimeFormat = dateTimeFormat;
        }

        public static CellContentViewModel Create(ClockPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            var cellOptions = parameters.Model;
            // When the model is null, the null-conditional passes null content to the base class
            // rather than throwing.
            var contentViewModel = new AnalogueClockImageContentViewModel(PlugInExtensions.GetDigitalClockFormatString(parameters.CultureInfo), cellOptions?.CaptionAndImage);

            return new LiveCellContentViewModel("Clock.Analogue", null, null, parameters.Style, parameters.Commands, contentViewModel, null);
        }
    }
}
