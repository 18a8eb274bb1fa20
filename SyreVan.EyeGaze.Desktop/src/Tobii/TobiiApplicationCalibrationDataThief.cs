/*
 * Lists candidate calibration sources in a fixed order of priority. It also provides the
 * try-and-log wrapper that the calibration classes use for Save and Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    internal static class TobiiApplicationCalibrationDataThief
    {
        public static IEnumerable<ITobiiAppCalibrationData> GetTobiiCalibrationData(bool createServerData = false)
        {
            // calData is a deferred query, so Any() and every later enumeration call the three
            // readers again.
            var calData = GetTobiiCalibrationData().Where(c => c != null);
            return calData.Any()
                ? calData
                : !createServerData
                    ? calData
                    : new[] { TGIS.CreateEmptyServerData() };
        }

        private static IEnumerable<ITobiiAppCalibrationData> GetTobiiCalibrationData()
        {
            // Order: EyeX selected user, then TGIS selected user, then the TGIS server file; each
            // of these may yield null.
            yield return EyeX.GetSelectedUserCalibrationData();
            yield return TGIS.GetSelectedUserCalibrationData();
            yield return TGIS.GetServerData();
        }

        public static void TryWithLogging(Action action, string msg) => TryWithLogging(() =>
            {
                action();
                return true;
            }, msg);

        public static bool TryWithLogging(Func<bool> action, string msg)
        {
            try
            {
                var success = action();
                Logger.Instance.Info((success ? "Success" : "Failed") + " " + msg);
                return success;
            }
            catch (Exception ex)
            {
                // Exceptions are caught and logged, so callers get false instead of an exception.
                Logger.Instance.Info($"Error {msg} - {ex}");
                return false;
            }
        }
    }
}
