/*
 * A value type holding an optional latitude and longitude in degrees. It computes the great-circle
 * distance between two known points on a sphere of mean Earth radius.
 */
using System;

namespace SyreVan.Text.Phrases
{
    /// <summary>Where a phrase was used; the default value is an unknown place.</summary>
    public struct SpaceTimeMarker
    {
        private const double EarthRadiusInMetres = 6371000;

        /// <summary>
        /// This constructor sets both values, so only default(SpaceTimeMarker) is unknown.
        /// </summary>
        public SpaceTimeMarker(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double? Latitude { get; }

        public double? Longitude { get; }

        public bool IsUnknown
        {
            get { return Latitude == null || Longitude == null; }
        }

        /// <summary>The great-circle distance in metres (haversine formula).</summary>
        public double GetDistanceTo(SpaceTimeMarker other)
        {
            // Either side unknown throws rather than returning NaN.
            if (IsUnknown || other.IsUnknown)
            {
                throw new InvalidOperationException("The distance to an unknown place is unknown.");
            }
            var lat1 = ToRadians(Latitude.Value);
            var lat2 = ToRadians(other.Latitude.Value);
            var dLat = lat2 - lat1;
            var dLon = ToRadians(other.Longitude.Value - Longitude.Value);
            // For two points one degree apart on a meridian, dLat = 0.017453 and a =
            // sin²(0.0087266) ≈ 7.615e-5. The central angle is then 0.017453, and the result is
            // about 111195 m.
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return EarthRadiusInMetres * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
