/*
 * Rounds a TimeSpan up to a whole multiple of a unit, e.g. 61 s in 30 s units gives 90 s.
 */
using System;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public static class TimeSpanExtensions
    {
        public static TimeSpan RoundUp(this TimeSpan time, TimeSpan unit)
        {
            return new TimeSpan( (time.Ticks + unit.Ticks - 1) / unit.Ticks * unit.Ticks );
        }
    }
}
