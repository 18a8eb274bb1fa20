/*
 * Which part or form of the date a clock shows, from the full date down to the year alone.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Clock;

public enum DateFormatType
{
    [Translate("Full date", "Clock")]
    FullDate,
    [Translate("Short date", "Clock")]
    ShortDate,
    [Translate("Day of the week", "Clock")]
    DayOfWeek,
    [Translate("Day of the month", "Clock")]
    DayOfMonth,
    [Translate("Month", "Clock")]
    Month,
    [Translate("Year", "Clock")]
    Year
}
