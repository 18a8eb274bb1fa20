/*
 * Holds a custom calibration on top of an EyeTech calibration slot: a list of
 * CustomCalibrationData points, their scored results, and an on/off switch. The static Create
 * picks the subclass from the number of points: one gives a bias, two gives per-frame correction.
 * The static helpers save the points as XML, load them back against a base template that supplies
 * the calibration id, and delete the file. Each file error is logged and not rethrown, so callers
 * only see null or nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.Xml.Serialization;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    /// <summary>
    /// Dispose turns the calibration off, so the subclass removes its effect and the device
    /// calibration is applied again.
    /// </summary>
    internal abstract class EyeTechCustomCalibration : IDisposable
    {
        protected readonly int _calibrationId;
        protected readonly EyeTechDevice _device;

        private bool _enabled;

        /// <summary>
        /// Returns null for an empty sequence or when any point fails Validate. One point gives the
        /// bias class, two give the frame adjusting class, and any other count throws. The sequence
        /// is enumerated several times, so it should be a stable collection.
        /// </summary>
        internal static EyeTechCustomCalibration Create(int calibrationId,IEnumerable<CustomCalibrationData> data, EyeTechDevice device)
        {
            if (!data.Any() || !data.All(d => d.Validate()))
            {
                return null;
            }

            if (data.Count() == 1)
            {
                return new EyeTechOnePointCustomCalibration(calibrationId,data.Single(),device);
            }
            
            if (data.Count() == 2)
            {
                return new EyeTechTwoPointCustcomCalibration(calibrationId,data,device);
            }

            throw new Exception("Unsupported eye tech custom calibration pattern");
        }

        protected EyeTechCustomCalibration(int calibrationId, IEnumerable<CustomCalibrationData> data, EyeTechDevice device)
        {
            _device = device;
            _calibrationId = calibrationId;
            // Each point's target and score are turned into a result against the device's primary
            // monitor bounds at construction time, so the results do not follow later monitor
            // changes.
            DetailedResults =
                data.Select(d => new EyeTechCalibrationPointResult(d.Target, d.Score, device.PrimaryMonitorBounds)).ToList();
            Data = data;
        }

        protected virtual void OnEnabledChanged()
        {
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // True only when the new value differs from the stored one, so setting the same
                // value twice does nothing.
                var valueChanged = ((value && !_enabled) || (!value && _enabled));
                _enabled = value;

                if (valueChanged)
                {
                    // The subclass hook runs before the calibration is reapplied, so a bias set in
                    // the hook is in place when ApplyCalibration runs.
                    OnEnabledChanged();
                    EyeTechWrapper.ApplyCalibration(_device.Id, _calibrationId);
                }
            }
        }

        /// <summary>
        /// Called on every frame by EyeTechDevice.GetFrame before the gaze point is scaled. The
        /// base version leaves the frame as it is.
        /// </summary>
        public virtual void AdjustFrameData(ref QLFrameData data)
        {

        }

        public IEnumerable<CustomCalibrationData> Data { get; }

        public List<EyeTechCalibrationPointResult> DetailedResults { get; }

        public void Dispose()
        {
            Enabled = false;
        }

        internal static void SaveCustomCalibrationData(string path, EyeTechCustomCalibration calibration)
        {
            try
            {
                using (var outStream = File.Create(path))
                {
                    // Only the raw points are written; the calibration id and results are rebuilt
                    // on load.
                    SerializationHelper.Serialize(calibration.Data.ToArray(), outStream);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error($"Failed to serialize eye tech custom calibration data - {exception}");
            }
        }

        internal static EyeTechCustomCalibration LoadCustomCalibrationData(string baseDataPath, string customDataPath,EyeTechDevice device)
        {
            try
            {
                int calibrationId = 0;
                // The calibration id comes from the base template through the ref argument.
                // Without the custom file or a loaded template there is nothing to attach the
                // points to, so null is returned.
                if (!File.Exists(customDataPath) || !DefaultCalibrationResource.LoadSinglePointCalibrationTemplate(baseDataPath, ref calibrationId))
                {
                    return null;
                }

                using (var inStream=File.OpenRead(customDataPath))
                {
                    Logger.Instance.Info("Loading eye tech custom calibration from " + customDataPath);
                    // A file with more than two points makes Create throw; the catch below logs
                    // that and returns null.
                    return EyeTechCustomCalibration.Create(calibrationId,SerializationHelper.Deserialize<CustomCalibrationData[]>(inStream), device);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error($"Failed to deserialize eye tech custom calibration data - {exception}");
                return null;
            }
        }

        internal static void DeleteCustomCalibration(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error($"Failed to delete eye tech custom calibration data - {exception}");
            }
        }
    }
}
