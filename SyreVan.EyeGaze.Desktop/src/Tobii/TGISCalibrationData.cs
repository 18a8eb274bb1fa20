/*
 * Wraps a calibration file on disk. Create reads the file at once and rejects missing or empty
 * files. Load reads the file again when it applies the calibration and trims a trailing block that
 * some files carry before passing the bytes to the tracker. Save overwrites the file, creating its
 * folder first.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    internal class TGISCalibrationData : ITobiiAppCalibrationData
    {
        public string Path { get; }
        public byte[] Data { get; }
        /// <summary>
        /// Last write time in local time, or default(DateTime) when the file is absent, so an
        /// absent file sorts as oldest.
        /// </summary>
        public DateTime Timestamp => File.Exists(Path) ? File.GetLastWriteTime(Path) : default(DateTime);

        private TGISCalibrationData(string path, byte[] data)
        {
            Path = path;
            Data = data;
        }

        void ITobiiAppCalibrationData.Save(byte[] data, int pointCount)
        {
            TobiiApplicationCalibrationDataThief.TryWithLogging(() =>
            {
                // CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                File.WriteAllBytes(Path, data);
            }, "saving tobii calibration data to " + Path);
        }

        bool ITobiiAppCalibrationData.Load(TobiiEyeTracker tracker)
        {
            // Reads the current file contents rather than Data, so a Save made after construction
            // is picked up.
            return TobiiApplicationCalibrationDataThief.TryWithLogging(() => tracker.ApplyCalibration(FilterGarbageTGISData(File.ReadAllBytes(Path))), "loading tobii calibration data from " + Path);
        }

        internal static TGISCalibrationData CreateEmpty(string path) => new TGISCalibrationData(path, new byte[] { });

        internal static TGISCalibrationData Create(string path)
        {
            var data = new byte[] { };
            try
            {
                data = File.ReadAllBytes(path);
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch { }
            // ReSharper restore EmptyGeneralCatchClause
            if (!data.Any())
                return null;
            return new TGISCalibrationData(path, data);
        }

        internal static byte[] FilterGarbageTGISData(byte[] calibrationData)
        {
            var splitBytes = new byte[] { 255, 255, 255, 255 };
            // Only the last 500 bytes are searched. For a shorter array Skip gets a count of zero
            // or less and returns the whole array.
            var dataEnd = calibrationData.Skip(calibrationData.Length - 500).ToArray();
            if (!Encoding.UTF8.GetString(dataEnd).Contains("Tobii.TecSDK.Common.Settings.CalibrationPattern"))
            {
                return calibrationData;
            }

            Logger.Instance.Info("Found extra sometime unparsable TGIS calibration data");

            // The first run of four 0xFF bytes in that tail marks where to cut.
            for (var i = 0; i < dataEnd.Length; i++)
            {
                if (dataEnd.Skip(i).Take(4).SequenceEqual(splitBytes))
                {
                    // The cut starts 9 bytes before the run. With a 500-byte tail and the run at i
                    // = 100, chopCount is 500 - 91 = 409, which keeps the tail up to index 91.
                    var chopCount = dataEnd.Length - (i - 9);
                    Logger.Instance.Info($"Trimming {chopCount} bytes of extra sometime unparsable TGIS calibration data from orginal {calibrationData.Length} bytes of calibration data");
                    return calibrationData.Take(calibrationData.Length - chopCount).ToArray();
                }
            }

            Logger.Instance.Warn("Failed to trim extra sometime unparsable TGIS calibration data");
            return calibrationData;
        }
    }
}
