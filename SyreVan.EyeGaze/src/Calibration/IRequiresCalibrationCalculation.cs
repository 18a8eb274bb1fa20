/*
 * Calibrators needing an asynchronous calculation step after collection; returning false signals
 * failure.
 */
using System.Threading.Tasks;

namespace SyreVan.EyeGaze.Calibration;

public interface IRequiresCalibrationCalculation
{
    Task<bool> CalculateCalibration();
}
