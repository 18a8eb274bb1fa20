/*
 * Holds one EyeX calibration read from a registry subkey: its full key name, its binary data and
 * its parsed timestamp. FromRegKey builds instances. Load sends the bytes captured at read time to
 * a tracker, and Save writes new data back to the same key path in the 32-bit HKEY_LOCAL_MACHINE
 * view. Both run inside the logging helper, so a failure is logged and returns false instead of
 * throwing.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    internal class EyeXCalibrationData : ITobiiAppCalibrationData
    {
        private const string DataRegName = "Data";
        private const string DataSizeRegName = "DataSize";
        private const string PointCountRegName = "NumPoints";
        private const string TimestampRegName = "Timestamp";
        /// <summary>
        /// Used both to parse and to write the Timestamp value with the invariant culture, so
        /// entries written by Save parse exactly on the next read.
        /// </summary>
        private const string DateTimeFormat = "dd/MM/yyyy HH:mm:ss";

        public DateTime Timestamp { get; }

        /// <summary>
        /// Full key name as given by RegistryKey.Name, which includes the hive prefix that Save
        /// strips off.
        /// </summary>
        private readonly string _name;
        private readonly byte[] _data;

        private EyeXCalibrationData(string name, byte[] data, DateTime timestamp)
        {
            _name = name;
            _data = data;
            Timestamp = timestamp;
        }

        void ITobiiAppCalibrationData.Save(byte[] data, int pointCount)
        {
            TobiiApplicationCalibrationDataThief.TryWithLogging(() =>
            {
                // Splitting only at the first backslash separates the hive name from the rest of
                // the path, which then serves as the relative subkey path.
                var split = _name.Split(new[] { '\\' }, 2);
                if (split[0] != Registry.LocalMachine.Name)
                    throw new Exception($"Expected registry key within HKEY_LOCAL_MACHINE, got '{_name}'");

                using (var view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (var calKey = view.CreateSubKey(split[1]))
                {
                    calKey.SetValue(DataRegName, data);
                    calKey.SetValue(DataSizeRegName, data.Length);
                    calKey.SetValue(PointCountRegName, pointCount);
                    // The timestamp is stored in UTC.
                    calKey.SetValue(TimestampRegName, DateTime.UtcNow.ToString(DateTimeFormat, CultureInfo.InvariantCulture));
                }
            }, "saving tobii calibration data to " + _name);
        }

        /// <summary>
        /// Applies the bytes read when this object was created, not whatever the registry holds
        /// now.
        /// </summary>
        bool ITobiiAppCalibrationData.Load(TobiiEyeTracker tracker) => TobiiApplicationCalibrationDataThief.TryWithLogging(() => tracker.ApplyCalibration(_data), "loading tobii calibration data from " + _name);

        internal static EyeXCalibrationData FromRegKey(RegistryKey root, string name)
        {
            try
            {
                using (var calKey = root.OpenSubKey(name))
                {
                    var timestampText = calKey.GetValue(TimestampRegName) as string;
                    // The exact format is tried first and a culture-dependent TryParse is the
                    // fallback. DateTime.MinValue makes an entry that cannot be parsed sort last
                    // when entries are ordered newest first.
                    if (!DateTime.TryParseExact(timestampText, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var timestamp))
                    {
                        Logger.Instance.Warn("Unexpected date time string " + timestampText + " found when loading EyeX calibration");
                        if (!DateTime.TryParse(timestampText, out timestamp))
                        {
                            Logger.Instance.Warn("Unable to determine date time for EyeX calibration, pretending it was completed at the beginnging of time");
                            timestamp = DateTime.MinValue;
                        }
                    }
                    // Data is null if the value is missing or is not binary.
                    return new EyeXCalibrationData(calKey.Name, calKey.GetValue(DataRegName) as byte[], timestamp);
                }
            }
            catch (Exception e)
            {
                // A missing subkey leaves calKey null, so it ends up here as an exception; EyeX
                // drops the null result.
                Logger.Instance.Error($"Failed to read tobii calibration data from {name} - {e}");
                return null;
            }
        }
    }
}
