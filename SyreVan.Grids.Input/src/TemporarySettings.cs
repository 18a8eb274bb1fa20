/*
 * Holds the live watchers together with a per-setting multiplier map, and defines the allowed
 * range for each adjustable setting. The clamp helpers scale a value by the multiplier, bound the
 * result to that setting's range, then write back the multiplier actually applied, so callers
 * storing it stay inside the limits. The bound lookups throw NotImplementedException for any
 * setting they don't list, so a setting used with the wrong clamp fails immediately.
 */
namespace SyreVan.Grids.Input
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SyreVan.Grids.Storage.PlugIns.Access;

    public class TemporarySettings : List<TemporarySettingWatcher>
    {
        /// <summary>
        /// The dwell range, 0.1 s to 8 s, applies to hover, activation, blink-length and
        /// key-activation times.
        /// </summary>
        public static TimeSpan MinimumDwell => TimeSpan.FromSeconds(0.1);

        public static TimeSpan MaximumDwell => TimeSpan.FromSeconds(8);

        public Dictionary<TemporarySetting, double> Multipliers { get; }

        public const double MaximumMagnification = 10;

        public const double MinimumMagnification = 2;

        public static TimeSpan MinimumZoomTime => TimeSpan.FromSeconds(0.5);

        public static TimeSpan MaximumZoomTime => TimeSpan.FromSeconds(4);

        public static TimeSpan MinimumForwardScanSpeed => TimeSpan.FromSeconds(0.1);

        public static TimeSpan MaximumForwardScanSpeed => TimeSpan.FromSeconds(10);

        public TemporarySettings()
        {
            Multipliers = new Dictionary<TemporarySetting, double>();
        }

        /// <summary>
        /// Each watcher restores its own default, and the multipliers are not cleared here.
        /// </summary>
        public void Reset()
        {
            foreach (var temporarySetting in this)
            {
                temporarySetting.Reset();
            }
        }

        /// <summary>
        /// Example: value 4 and multiplier 3 give 12, which is clamped to 10, so multiplier becomes
        /// 2.5. The minimum is applied after the maximum.
        /// </summary>
        public static double ClampDouble(double value, ref double multiplier, TemporarySetting setting)
        {
            double newValue = value * multiplier;

            newValue = Math.Min(newValue, GetMaxDouble(setting));
            newValue = Math.Max(newValue, GetMinDouble(setting));

            multiplier = newValue / value;
            return newValue;
        }

        public static TimeSpan ClampTimeSpan(TimeSpan value, ref double multiplier, TemporarySetting setting)
        {
            return ClampTimeSpan(value, ref multiplier, setting, null, null);
        }

        /// <summary>
        /// Non-null overrides replace the setting's own bounds; the public overload passes none.
        /// The product is truncated to whole ticks by the cast. Example: HoverTime 2 s with
        /// multiplier 5 gives 10 s, which is clamped to 8 s, so multiplier becomes 4.
        /// </summary>
        private static TimeSpan ClampTimeSpan(TimeSpan value, ref double multiplier, TemporarySetting setting, TimeSpan? minimumOverride, TimeSpan? maximumOverride)
        {
            long newValue = (long)(value.Ticks * multiplier);

            newValue = Math.Min(newValue, (maximumOverride ?? GetMaxTimeSpan(setting)).Ticks);
            newValue = Math.Max(newValue, (minimumOverride ?? GetMinTimeSpan(setting)).Ticks);

            multiplier = (double)newValue / value.Ticks;
            return new TimeSpan(newValue);
        }

        /// <summary>
        /// Zoom time and zoom speed share 0.5 s to 4 s, and forward scan speed has 0.1 s to 10 s.
        /// </summary>
        public static TimeSpan GetMaxTimeSpan(TemporarySetting setting)
        {
            switch (setting)
            {
                case TemporarySetting.HoverTime:
                case TemporarySetting.ActivationTime:
                case TemporarySetting.BlinkLengthLowerBound:
                case TemporarySetting.BlinkLengthUpperBound:
                case TemporarySetting.KeyActivationTime:
                    return MaximumDwell;

                case TemporarySetting.LoupeZoomTime:
                case TemporarySetting.LoupeZoomSpeed:
                    return MaximumZoomTime;

                case TemporarySetting.ForwardScanSpeed:
                    return MaximumForwardScanSpeed;

                default:
                    throw new NotImplementedException();
            }
        }

        public static TimeSpan GetMinTimeSpan(TemporarySetting setting)
        {
            switch (setting)
            {
                case TemporarySetting.HoverTime:
                case TemporarySetting.ActivationTime:
                case TemporarySetting.BlinkLengthLowerBound:
                case TemporarySetting.BlinkLengthUpperBound:
                case TemporarySetting.KeyActivationTime:
                    return MinimumDwell;

                case TemporarySetting.LoupeZoomTime:
                case TemporarySetting.LoupeZoomSpeed:
                    return MinimumZoomTime;

                case TemporarySetting.ForwardScanSpeed:
                    return MinimumForwardScanSpeed;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Both magnification settings share the range 2 to 10.
        /// </summary>
        public static double GetMaxDouble(TemporarySetting setting)
        {
            switch (setting)
            {
                case TemporarySetting.LoupeZoomMagnification:
                case TemporarySetting.RadarZoomMagnification:
                    return MaximumMagnification;

                default:
                    throw new NotImplementedException();
            }
        }

        public static double GetMinDouble(TemporarySetting setting)
        {
            switch (setting)
            {
                case TemporarySetting.LoupeZoomMagnification:
                case TemporarySetting.RadarZoomMagnification:
                    return MinimumMagnification;

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
