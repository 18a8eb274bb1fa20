/*
 * Registers a five-argument SQLite aggregate that weights a group of rows by how many lie within a
 * given distance of a reference point. Step keeps running counts for each group, and Final turns
 * those counts into one weight.
 */
using System.Data.SQLite;

namespace SyreVan.Text.Phrases
{
    [SQLiteFunction(Name = "DISTANCE_WEIGHT", Arguments = 5, FuncType = FunctionType.Aggregate)]
    class DistanceWeightCalculator : SQLiteFunction
    {
        /// <summary>
        /// Counts for one group, which SQLite hands back to each Step of that group through
        /// contextData.
        /// </summary>
        private class DistanceWeightTempData
        {
            public int WithinThreshold;
            public int OutsideThreshold;
            public int Total;
        }

        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            var temp = contextData as DistanceWeightTempData ?? (contextData = new DistanceWeightTempData()) as DistanceWeightTempData;

            // A row with a null first or second coordinate adds only to Total, which pulls the
            // weight toward zero.
            if (!(args[0] == System.DBNull.Value || args[1] == System.DBNull.Value))
            {
                var lat = (double)args[0];
                var lon = (double)args[1];

                var lat2 = (double)args[2];
                var lon2 = (double)args[3];

                var distance = (double)args[4];

                var marker1 = new SpaceTimeMarker(lat, lon);

                var marker2 = new SpaceTimeMarker(lat2, lon2);

                if (marker1.GetDistanceTo(marker2) <= distance)
                {
                    temp.WithinThreshold++;
                }
                else
                {
                    temp.OutsideThreshold++;
                }
            }
            
            temp.Total++;
            base.Step(args, stepNumber, ref contextData);
        }

        public override object Final(object contextData)
        {
            var temp = contextData as DistanceWeightTempData;
            if (temp == null)
            {
                // No row reached Step, so there is no state and the result is SQL NULL.
                return System.DBNull.Value;
            }

            // The result ranges from -0.5 to 0.5; for example, 3 rows within, 1 outside and 1 null
            // give (3 - 1) / 5 * 0.5 = 0.2.
            return((temp.WithinThreshold - temp.OutsideThreshold)/ (double)temp.Total) * 0.5;
        }
    }
}
