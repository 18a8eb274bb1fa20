using System.Data.SQLite;

namespace SyreVan.Text.Phrases
{
    /// <summary>
    /// Returns true of false depending on if the point (lat, lon) from the arguments is within the distance of point (lat2, lon2)
    /// </summary>
    [SQLiteFunction(Name = "DISTANCE_THRESHOLD", Arguments = 5, FuncType = FunctionType.Aggregate)]
    class DistanceThresholdCalculator : SQLiteFunction
    {
        private class DistanceThresholdTempData
        {
            public bool WithinThreshold;
        }

        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            var temp = contextData as DistanceThresholdTempData ?? (contextData = new DistanceThresholdTempData()) as DistanceThresholdTempData;

            if (temp.WithinThreshold)
                return;

            if (args[0] == System.DBNull.Value || args[1] == System.DBNull.Value || args[2] == System.DBNull.Value || args[3] == System.DBNull.Value)
                return;

            var lat = (double)args[0];
            var lon = (double)args[1];

            var lat2 = (double)args[2];
            var lon2 = (double)args[3];

            var distance = (double)args[4];

            var marker1 = new SpaceTimeMarker(lat, lon);

            var marker2 = new SpaceTimeMarker(lat2, lon2);

            if (marker1.GetDistanceTo(marker2) <= distance)
            {
                temp.WithinThreshold = true;
            }
            
            base.Step(args, stepNumber, ref contextData);
        }

        public override object Final(object contextData)
        {
            var temp = (DistanceThresholdTempData)contextData;
            return temp != null && temp.WithinThreshold ? 1 : 0; // indicates that this should be included in the context
        }
    }
}
