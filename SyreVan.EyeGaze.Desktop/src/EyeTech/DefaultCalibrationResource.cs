using SyreVan.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    /// <summary>
    /// Wrapper around default calibration files, with the screen size accessible through a member
    /// </summary>
    internal class DefaultCalibrationResource
    {
        /// <summary>
        /// Namespace location of the resources
        /// </summary>
        private const string ResourceLocation = "SyreVan.EyeGaze.Desktop.EyeTech.DefaultCalibrations.";

        private string _name;
        private string _resourcePath;

        private static IEnumerable<DefaultCalibrationResource> _all;

        /// <summary>
        /// The combined difference between the target screen size and the current screen size
        /// </summary>
        internal int ScreenSizeDifference { get; }

        private DefaultCalibrationResource(string resourcePath, int width, int height)
        {
            _resourcePath = resourcePath;
            _name = resourcePath.Remove(0, ResourceLocation.Length);

            ScreenSizeDifference = Math.Abs(width - DpiHelper.PhysicalScreenWidth) + Math.Abs(height - DpiHelper.PhysicalScreenHeight);
        }

        /// <summary>
        /// returns true if the calibration target can be loaded via calibrationId
        /// </summary>
        /// <param name="calibrationId">The tracker calibration ID which will contain the loaded calibration if successful</param>
        internal static bool LoadSinglePointCalibrationTemplate(string lastCalibrationFilePath, ref int calibrationId)
        {
            // check if this template is still available in the user data path from a previous run
            if (File.Exists(lastCalibrationFilePath) && EyeTechWrapper.LoadCalibration(lastCalibrationFilePath, ref calibrationId))
            {
                return true;
            }

            // find the package with the closest screen dimensions to the current set screen dimensions and load it
            return All.OrderBy(r => r.ScreenSizeDifference).FirstOrDefault()?.LoadCalibration(ref calibrationId) ?? false;

        }

        private bool LoadCalibration(ref int calibrationId)
        {
            Logger.Instance.Info($"Loading default eye tech calibration {_name}, target screen size detected as {DpiHelper.PhysicalScreenWidth}x{DpiHelper.PhysicalScreenHeight}");

            // Windows API writing functions needs file paths, can't use temporary streams
            var tempFileName = Path.GetTempFileName();

            try
            {
                // read the embedded resource and save it to a temporary location
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(_resourcePath))
                using (var reader = new BinaryReader(stream))
                {
                    File.WriteAllBytes(tempFileName, reader.ReadBytes((int)stream.Length));
                }

                // load the matching calibration from data file and store the id in the by ref parameter
                return EyeTechWrapper.LoadCalibration(tempFileName, ref calibrationId);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Failed to load default eye tech calibration - {ex}");
                return false;
            }
            finally
            {
                try
                {
                    File.Delete(tempFileName);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Returns all DefaultCalibrationResources for eyetech
        /// </summary>
        private static IEnumerable<DefaultCalibrationResource> All
        {
            get { return _all ?? (_all = Assembly.GetExecutingAssembly().GetManifestResourceNames().Select(r => CreateDefaultCalibrationResource(r)).Where(r => r != null).ToList()); }
        }

        private static DefaultCalibrationResource CreateDefaultCalibrationResource(string resourcePath)
        {
            if (!resourcePath.Contains(ResourceLocation))
            {
                return null;
            }

            var name = resourcePath.Remove(0, ResourceLocation.Length);
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var parts = name.Split('x');
            if (parts.Length != 2)
            {
                return null;
            }

            int width;
            int height;
            if (!int.TryParse(parts[0], out width) || !int.TryParse(parts[1], out height))
            {
                return null;
            }

            return new DefaultCalibrationResource(resourcePath, width, height);
        }
    }
}
