/*
 * Carries two calibration flags: whether the target is moving and whether to accept the point.
 */
namespace SyreVan.EyeGaze.Calibration
{
    public class CalibrationMessage
    {
        public bool IsMoving { get; set; }
        public bool AcceptPoint { get; set; }
    }
}
