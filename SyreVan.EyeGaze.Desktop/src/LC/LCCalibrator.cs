/*
 * Runs the tracker's own calibration and reports whether it worked. It maps the pattern and target
 * size settings onto the native parameter struct and sends it. It then hashes the calibration file
 * beside the executing assembly before and after Calibrate2. An unchanged hash counts as failure.
 * The result is raised through CalibrationResultReceived with a null sender.
 */
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Timers;

namespace SyreVan.EyeGaze.Desktop.LC
{
    internal class LCCalibrator : ICalibratable
    {
        private const string CalibrationFile = "Calibration.Dat";

        public event EventHandler<CalibrationResult> CalibrationResultReceived;

        public void Calibrate(IEyeGazeSettings settings, IEnumerable<CalibrationPointResult> recalibrationPoints)
        {
            var calibrationParameters = ConvertCalibrationSettings(settings);
            LCWrapper.SetCalibrationParms(ref calibrationParameters);
            // The hash is taken before calibration so the two can be compared. If the file is
            // missing both times, both hashes are empty arrays, they compare equal, and the result
            // is Failed.
            var calibrationBefore = GetCalibrationFileMD5();
            LCWrapper.Calibrate2(LCCalibrationDisability.EG_CALIBRATE_DISABILITY_APP);
            FireCalibrationResultReceived(GetCalibrationFileMD5().SequenceEqual(calibrationBefore) ? CalibrationResult.Failed : CalibrationResult.Success);
        }

        private byte[] GetCalibrationFileMD5()
        {
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), CalibrationFile);
            // A missing file gives an empty array instead of throwing, so a file created by
            // calibration always counts as a change.
            if (!File.Exists(path))
                return new byte[0];
            return MD5.Create().ComputeHash(File.ReadAllBytes(path));
        }

        private void FireCalibrationResultReceived(CalibrationResult result)
        {
            CalibrationResultReceived?.Invoke(null, result);
        }

        private static StEgCalParms ConvertCalibrationSettings(IEyeGazeSettings settings)
        {
            // Nine points and a diameter of 3 are the defaults, so pattern or size values without
            // a case here fall back to Nine and Medium.
            var targetCount = 9;
            switch (settings.CalibrationPattern)
            {
                case EyeGazeCalibrationPattern.Five:
                    targetCount = 5;
                    break;
                case EyeGazeCalibrationPattern.Nine:
                    targetCount = 9;
                    break;
                case EyeGazeCalibrationPattern.Thirteen:
                    targetCount = 13;
                    break;
            }

            var diameter = 3;

            switch (settings.CalibrationTargetSize)
            {
                case EyeGazeCalibrationTargetSize.Small:
                    diameter = 1;
                    break;
                case EyeGazeCalibrationTargetSize.Medium:
                    diameter = 3;
                    break;
                case EyeGazeCalibrationTargetSize.Large:
                    // The diameter goes to iCalCurDia unchanged: Small gives 1, Medium 3 and Large
                    // 6.
                    diameter = 6;
                    break;
            }

            return new StEgCalParms
            {
                bAnimatedCalPoints = true,
                bDisplayAccuracy = true,
                iCalCurDia = diameter,
                iNumCalPoints = targetCount
            };
        }
    }
}
