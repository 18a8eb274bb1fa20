/*
 * Maps each DateFormatType to a .NET date format string. "D" and "d" give the culture's long and
 * short date patterns, and the other four give the weekday name, the day, the month name and the
 * year.
 */
using System;

namespace SyreVan.Grids.Storage.PlugIns.Clock
{
    public static class DateFormat
    {
        public static string GetFormat(DateFormatType type)
        {
            switch (type)
            {
                case DateFormatType.FullDate:
                    return "D";

                case DateFormatType.ShortDate:
                    return "d";

                case DateFormatType.DayOfWeek:
                    return "dddd";

                case DateFormatType.DayOfMonth:
                    // "dd" rather than "d", because "d" on its own is read as the short date
                    // pattern; "dd" pads day 5 to "05".
                    return "dd";

                case DateFormatType.Month:
                    return "MMMM";

                case DateFormatType.Year:
                    return "yyyy";

                default:
                    // Enum.GetName returns null for an undefined value, so the message then has
                    // nothing after the dash.
                    throw new ArgumentOutOfRangeException("DateFormatType - " + Enum.GetName(typeof (DateFormatType), type) );
            }
        }
    }
}
