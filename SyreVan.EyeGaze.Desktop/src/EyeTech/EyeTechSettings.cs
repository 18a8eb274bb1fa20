/*
 * Reads and writes named device settings through a native settings object whose handle
 * CreateSettings writes into _id in the constructor. Every getter and setter passes that Id, a
 * setting name and a type tag to EyeTechWrapper. The getters treat a null result as an unset value
 * and fall back to a default. Passwords are stored per device under a key made from the serial
 * number.
 */
namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    public class EyeTechSettings
    {
        private int _id;
        internal int Id => _id;

        internal EyeTechSettings()
        {
            EyeTechWrapper.CreateSettings(ref _id);
        }

        public string? GetPassword(string deviceSerialNumber)
        {
            // For serial ABC123 the key is SN_ABC123. A stored value that is not a string comes
            // back as null through the as cast.
            return GetValue(@"SN_" + deviceSerialNumber, QLSettingType.QL_SETTING_TYPE_STRING) as string;
        }

        public void SetPassword(string deviceSerialNumber, string password)
        {
            SetValue(@"SN_" + deviceSerialNumber, QLSettingType.QL_SETTING_TYPE_STRING, password);
        }

        public QLDeviceEyesToUse EyesToUse
        {
            get
            {
                var val = GetValue("DeviceImageProcessingEyesToUse", QLSettingType.QL_SETTING_TYPE_INT);
                // When unset, both eyes are used. Otherwise the boxed value is cast to the enum.
                return val != null ? (QLDeviceEyesToUse)val : QLDeviceEyesToUse.QL_DEVICE_EYES_TO_USE_LEFT_AND_RIGHT;
            }

            set
            {
                SetValue("DeviceImageProcessingEyesToUse", QLSettingType.QL_SETTING_TYPE_INT, value);
            }
        }

        public int MonitoDownScale
        {
            get
            {
                var ret = GetValue("DeviceDownsampleScaleFactor", QLSettingType.QL_SETTING_TYPE_INT);
                // Returns 0 when the setting is unset.
                return ret != null ? (int)ret : 0;
            }

            set
            {
                SetValue("DeviceDownsampleScaleFactor", QLSettingType.QL_SETTING_TYPE_INT, value);
            }
        }

        /// <summary>
        /// Default: 65
        /// </summary>
        public static int DefaultSmoothing => 65;

        public int Smoothing
        {
            get
            {
                var ret = GetValue("DeviceGazePointFilterValue", QLSettingType.QL_SETTING_TYPE_INT);
                // Returns DefaultSmoothing, 65, when the setting is unset.
                return ret != null ? (int)ret : DefaultSmoothing;
            }

            set
            {
                SetValue("DeviceGazePointFilterValue", QLSettingType.QL_SETTING_TYPE_INT, value);
            }
        }

        public void SetCalibrationMargins(float value)
        {
            // The single value is written to all four sides in turn, so this method sets a uniform
            // margin.
            SetValue("SystemCalibrationMarginTop", QLSettingType.QL_SETTING_TYPE_DOUBLE, value);
            SetValue("SystemCalibrationMarginLeft", QLSettingType.QL_SETTING_TYPE_DOUBLE, value);
            SetValue("SystemCalibrationMarginRight", QLSettingType.QL_SETTING_TYPE_DOUBLE, value);
            SetValue("SystemCalibrationMarginBottom", QLSettingType.QL_SETTING_TYPE_DOUBLE, value);
        }

        private object? GetValue(string valueName, QLSettingType type)
            => EyeTechWrapper.GetSettingsValue(Id, valueName, type);
        
        private void SetValue(string valueName, QLSettingType type, object? value)
            => EyeTechWrapper.SetSettingsValue(Id, valueName, type, value);
    }
}
