/*
 * Wraps one calibration target. The constructor maps a normalized position to a screen point and a
 * 3D world point through the world model. It then checks that the world point lies on the screen
 * plane, and only logs an error when it does not.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Desktop.SmartEye.API;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    public class SECalibrationPointResult : CalibrationPointResult
    {
        public int Id { get; }
        public SEPoint3D WorldPosition { get; }
        public Point NormalizedPosition { get; }

        /// <summary>
        /// SECalibrator sets this from per-target device statistics after the calibration is
        /// calculated.
        /// </summary>
        public void SetScore(double score) => Score = score;
        public SECalibrationPointResult(int id, Point normalizedPosition, SEWorldModel worldModel)
        {
            Id = id;
            NormalizedPosition = normalizedPosition;
            Position = worldModel.ToScreenPoint(normalizedPosition);
            WorldPosition = worldModel.ToWorldPoint3D(normalizedPosition);

            if(!IsCalibrationPointOnScreenPlane(WorldPosition, worldModel))
                Logger.Instance.Error($"Calibration Point {normalizedPosition} has not been transformed correctly onto the screen plane");

        }

        /// <summary>
        /// Casts a line from the point along a normal derived from the screen's Y axis and
        /// intersects it with the plane through the screen's lower middle. The point counts as
        /// on-plane only when that intersection exists and lies within 1e-9 of it.
        /// </summary>
        private static bool IsCalibrationPointOnScreenPlane(SEPoint3D wcsCalibratonPoint, SEWorldModel worldModel)
        {
            var stPlaneNormal = new SEVect3D { x = 0, y = -worldModel.Screen.YAxis.z, z = worldModel.Screen.YAxis.y };
            var intersection = SEMathEx.LineIntersection(new SEPlane
                {
                    Point = worldModel.Screen.LowerMiddle.ToVector(),
                    Normal = stPlaneNormal
                }, wcsCalibratonPoint.ToVector(), stPlaneNormal);

            return intersection != null && SEMathEx.Distance(intersection.Value, wcsCalibratonPoint.ToVector()) < 1e-9;
        }
    }
}
