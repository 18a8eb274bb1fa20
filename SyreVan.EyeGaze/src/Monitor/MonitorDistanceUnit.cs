/*
 * Centimetres and Millimetres are aliases with Metric's value, so both compare equal to Metric.
 */
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Monitor
{
    public enum MonitorDistanceUnit
    {
        [Translate("Metric", "Eye Gaze Settings")] Metric,
        [Translate("Imperial", "Eye Gaze Settings")] Imperial,
        Centimetres = Metric,
        Millimetres = Metric,
    }
}
