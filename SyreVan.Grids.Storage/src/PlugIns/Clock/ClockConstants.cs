/*
 * Holds the string identifiers that the clock plug-in uses for itself, for its live cells and for
 * its commands. It also maps a date format choice to the matching live cell identifier. Each live
 * cell ID holds the same text as the CellSubType of a clock live cell class, and each command ID
 * holds the same text as the ID of one of the four clock commands, so each such pair must be
 * changed together.
 */
using System;

namespace SyreVan.Grids.Storage.PlugIns.Clock
{
    public static class ClockConstants
    {
        public const string ClockPluginID = "Clock";

        public const string DigitalLiveCellID = "Clock.Digital";
        public const string AnalogueLiveCellID = "Clock.Analogue";

        public const string FullDateLiveCellID = "Clock.FullDate";

        public const string ShortDateLiveCellID = "Clock.ShortDate";

        public const string DayOfWeekLiveCellID = "Clock.DayOfWeek";

        public const string DayOfMonthLiveCellID = "Clock.DayOfMonth";

        public const string MonthLiveCellID = "Clock.Month";

        public const string YearLiveCellID = "Clock.Year";

        internal const string SpeakTimeCommandId = "ClockSpeakTime";

        internal const string SpeakDateCommandId = "ClockSpeakDate";

        internal const string WriteTimeCommandId = "ClockWriteTime";

        internal const string WriteDateCommandId = "ClockWriteDate";

        /// <summary>
        /// Time-based cells have no case here, so any value other than the six date formats returns
        /// null, and callers must allow for that.
        /// </summary>
        public static string GetClockLiveCellID(DateFormatType dateFormatType)
        {
            switch (dateFormatType)
            {
                case DateFormatType.FullDate:
                    return FullDateLiveCellID;

                case DateFormatType.ShortDate:
                    return ShortDateLiveCellID;

                case DateFormatType.DayOfWeek:
                    return DayOfWeekLiveCellID;

                case DateFormatType.DayOfMonth:
                    return DayOfMonthLiveCellID;

                case DateFormatType.Month:
                    return MonthLiveCellID;

                case DateFormatType.Year:
                    return YearLiveCellID;

                default:
                    return null;
            }
        }
    }
}
