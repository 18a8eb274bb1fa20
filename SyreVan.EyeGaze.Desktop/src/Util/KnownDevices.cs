using System.Collections.Generic;
using SyreVan.Configuration;
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using Tobii.StreamEngine;

namespace SyreVan.EyeGaze.Desktop.Util.KnownDevice
{
    /// <summary>
    /// Computers with a built-in eye tracker whose screen geometry is known, by the model name the computer
    /// reports. The list is empty here: other computers get their geometry from the screen and the tracker.
    /// </summary>
    public static class KnownDevices
    {
        private static readonly List<DeviceInfo> _devices = new List<DeviceInfo>();

        /// <summary>This computer's entry, or null when it is not a known device.</summary>
        public static DeviceInfo GetDeviceInfo()
        {
            var productName = WmiWrapper.ComputerSystemProductName;
            return string.IsNullOrEmpty(productName) ? null : _devices.Find(d => d.ProductName == productName);
        }
    }

    public class DeviceInfo
    {
        /// <summary>The model name the computer reports.</summary>
        public string ProductName { get; set; }
        public string FriendlyName { get; set; }
        /// <summary>The screen's width in millimetres.</summary>
        public int Width { get; set; }
        /// <summary>The screen's height in millimetres.</summary>
        public int Height { get; set; }
        public tobii_display_area_t? TobiiDisplayArea { get; set; }
        public SmartEyeInfo SmartEyeInfo { get; set; }
    }

    public class SmartEyeInfo
    {
        /// <summary>The screen's lower middle point relative to the camera, in metres.</summary>
        public SEPoint3D ScreenOffset { get; set; }
        public double? CameraRotation { get; set; }
        public CustomMarginDefinition CustomMarginDefinition { get; set; }
    }

    /// <summary>The margins around the screen (as parts of its size) where gaze still counts.</summary>
    public class CustomMarginDefinition
    {
        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }
        public double Bottom { get; set; }
        public bool IsSnappingDisabled { get; set; }
    }
}
