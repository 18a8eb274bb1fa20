/*
 * Locates calibration files in a fixed folder under the common application data folder. The
 * selected-user path deserializes UserProfiles.xml into the TGISSettings class tree, picks the
 * profile named as current and reads the calibration file that profile names. The server path
 * reads a fixed ServerCalibration file. Any missing step returns null instead of an object.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.Xml.Serialization;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    internal static class TGIS
    {
        private const string TgisDefaultCalibrationPath = "Tobii Dynavox\\Gaze Interaction\\Server\\Calibration";
        private const string TgisUserSettings = @"Tobii Dynavox\Gaze Interaction\Server\Settings\UserProfiles.xml";
        private static readonly string _programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// The file name is joined onto the calibration folder as given, with no extension added.
        /// </summary>
        internal static string GetCalibrationPath(string name) => Path.Combine(_programData, TgisDefaultCalibrationPath, name);

        internal static ITobiiAppCalibrationData GetServerData() => TGISCalibrationData.Create(GetCalibrationPath("ServerCalibration"));
        /// <summary>
        /// GetServerData returns null when the file is missing or empty. This method always returns
        /// an object with empty data, so a caller can still Save to the server path.
        /// </summary>
        internal static ITobiiAppCalibrationData CreateEmptyServerData() => TGISCalibrationData.CreateEmpty(GetCalibrationPath("ServerCalibration"));

        internal static ITobiiAppCalibrationData GetSelectedUserCalibrationData()
        {
            var tgisUserSettings = LoadSettings()?.Container?.UserProfileData;
            // The profile name comparison ignores case. Missing settings, missing profiles or no
            // matching profile all give null.
            return tgisUserSettings?.UserProfiles?.FirstOrDefault(u => string.Compare(u.Name, tgisUserSettings.CurrentUserProfileName, true) == 0)?.GetCalibrationData();
        }

        private static TGISSettings LoadSettings()
        {
            var path = Path.Combine(_programData, TgisUserSettings);
            if (!File.Exists(path))
            {
                Logger.Instance.Warn("User settings not loaded. Tobii settings file does not exist.");
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(path))
                    return SerializationHelper.Deserialize<TGISSettings>(stream);
            }
            catch (FileNotFoundException ex)
            {
                Logger.Instance.Warn("User settings not loaded.Tobii settings file does not exist. Exception message: " + ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Logger.Instance.Warn("User settings not loaded. Tobii settings file could not be read. Exception message: " + ex.Message);
                return null;
            }
        }
    }

    /// <summary>
    /// For XmlSerializer, these classes mirror the settings XML: the root element is ContainerList
    /// and each property maps to a child element of the same name.
    /// </summary>
    [XmlRoot(ElementName = "ContainerList")]
    public class TGISSettings
    {
        public Container Container { get; set; }
    }

    public class Container
    {
        public UserProfileData UserProfileData { get; set; }
    }

    public class UserProfileData
    {
        public string CurrentUserProfileName { get; set; }
        /// <summary>
        /// Inside the UserProfiles element, each entry is a User element; IsNullable false means
        /// null entries are not written as nil elements.
        /// </summary>
        [XmlArrayItem("User", IsNullable = false)]
        public User[] UserProfiles { get; set; }
    }

    public class User
    {
        public string Name { get; set; }
        public Settings Settings { get; set; }

        /// <summary>
        /// Resolves the profile's calibration file name against the shared calibration folder;
        /// Create returns null when that file is missing or empty.
        /// </summary>
        internal TGISCalibrationData GetCalibrationData() => TGISCalibrationData.Create(TGIS.GetCalibrationPath(Settings.UserProfile.CalibrationFileName));
    }

    public class Settings
    {
        public UserProfile UserProfile { get; set; }
    }

    public class UserProfile
    {
        public string CalibrationFileName { get; set; }
        public CalibrationSettings CalibrationSettings { get; set; }
    }

    public class CalibrationSettings
    {
        public bool AnimateStimuli { get; set; }
        public bool IsResultDialogInteractive { get; set; }
        public string Pattern { get; set; }
        public string PrimaryImageStimulusPath { get; set; }
        public string PrimaryVideoStimulusPath { get; set; }
        public bool RandomizePoints { get; set; }
        public object SecondaryImageStimulusPath { get; set; }
        public object SecondaryVideoStimulusPath { get; set; }
        public bool ShowErrorDialog { get; set; }
        public bool ShowResultDialog { get; set; }
        public string SoundFeedback { get; set; }
        public string StimulusSize { get; set; }
        public string StimulusSpeed { get; set; }
        public string StimulusType { get; set; }
        public bool UseManualStepping { get; set; }
        public bool UseUserPositioningGuide { get; set; }
        public byte UserPositioningGuideTimeout { get; set; }
    }
}
