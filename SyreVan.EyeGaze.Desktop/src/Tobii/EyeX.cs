/*
 * Finds the newest calibration stored in the registry for the selected EyeX user profile. It opens
 * the 32-bit view of HKEY_LOCAL_MACHINE and reads the name of the selected profile. It then opens
 * that profile's Calibrations key and turns each subkey into an EyeXCalibrationData through
 * FromRegKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    internal static class EyeX
    {
        private const string EyeXRegKey = "SOFTWARE\\Tobii\\EyeXConfig";
        private const string SelectedUserRegKey = "CurrentUserProfile";
        private const string UserProfilesRegKey = "UserProfiles";

        internal static ITobiiAppCalibrationData GetSelectedUserCalibrationData()
        {
            try
            {
                using (var view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (var eyeXKey = view.OpenSubKey(EyeXRegKey))
                using (var calibrationKey = eyeXKey?.OpenSubKey(Path.Combine(UserProfilesRegKey, (eyeXKey?.GetValue(SelectedUserRegKey) as string) ?? string.Empty, "Calibrations")))
                    return (calibrationKey?.GetSubKeyNames() as IEnumerable<string> ?? Enumerable.Empty<string>())
                        .Select(c => EyeXCalibrationData.FromRegKey(calibrationKey, c))
                        .Where(c => c != null)
                        .OrderByDescending(c => c.Timestamp)
                        .FirstOrDefault();
            }
            catch (Exception e)
            {
                // A registry or parsing failure is logged and reported as no data instead of being
                // thrown.
                Logger.Instance.Error($"Failed to read EyeX calibration data - {e}");
                return null;
            }
        }
    }
}
