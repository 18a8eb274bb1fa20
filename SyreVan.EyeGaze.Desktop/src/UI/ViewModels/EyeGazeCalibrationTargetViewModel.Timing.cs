using System;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.UI.ViewModels
{
    // The target's timing, which the drivers' calibrators also read: it builds for both targets.
    public partial class EyeGazeCalibrationTargetViewModel
    {
        public static TimeSpan GetTargetChangingTrasitionTime(IEyeGazeSettings settings)
        {
            if (settings.CalibrationDisplay == EyeGazeCalibrationDisplay.Balloon)
            {
                return TimeSpan.FromMilliseconds(870);
            }

            return TimeSpan.Zero;
        }
    }
}
