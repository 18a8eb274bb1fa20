/*
 * Converts distances given in centimetres to metric or imperial, both as a number and as a display
 * string with a unit suffix.
 */
namespace SyreVan.EyeGaze.Monitor
{
    using System;

    public static class MonitorDistanceUnitExtensions
    {
        private const double CmToInchRatio = 0.3937;

        public static AdvanceMonitorInfoValue ToSpecificUnits(this AdvanceMonitorInfoValue info, MonitorDistanceUnit units)
        {
            // A null info, or one with no value, is returned as it is.
            if (info?.Value == null)
            {
                return info;
            }

            var unitsString = ToUnitsString(info.Value.Value, units, out var newValue);

            // Returns a new value object, keeping the quality and replacing the number and units
            // text.
            return new AdvanceMonitorInfoValue(newValue, info.Quality, unitsString);
        }

        public static string ToDistanceUnitString (this int distanceInCMs, MonitorDistanceUnit units)
        {
            return ToUnitsString(distanceInCMs, units, out _);
        }

        private static string ToUnitsString(int distanceInCMs, MonitorDistanceUnit desiredUnitOfMeasurement, out int distance)
        {
            switch (desiredUnitOfMeasurement)
            {
                case MonitorDistanceUnit.Metric:
                    distance = distanceInCMs;
                    return $"{distance}cm";
                    
                case MonitorDistanceUnit.Imperial:
                    // The cast truncates: 60 cm times 0.3937 is 23.622, which becomes 23in.
                    distance = (int) (distanceInCMs * CmToInchRatio);
                    return $"{distance}in";

                default:
                    // Any unit other than metric or imperial throws.
                    throw new NotImplementedException($"Unexpected unit type - {desiredUnitOfMeasurement}");
            }
        }
    }
}
