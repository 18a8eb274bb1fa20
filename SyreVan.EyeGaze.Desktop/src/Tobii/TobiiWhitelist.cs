using System.Collections.Generic;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    /// <summary>
    /// The Tobii trackers this program may drive, by the serial-number prefix of their models. The maker's list
    /// of models is not known here, so the list is empty and every tracker is refused as incompatible.
    /// </summary>
    internal static class TobiiWhitelist
    {
        private static readonly IReadOnlyList<string> _allowedSerialNumberPrefixes = new string[0];

        public static bool IsConnectionAllowed(string serialNumber)
        {
            var allowed = !string.IsNullOrEmpty(serialNumber) && _allowedSerialNumberPrefixes.Any(serialNumber.StartsWith);
            if (!allowed)
            {
                Logger.Instance.Warn($"Tobii tracker {serialNumber} is not one this program may drive");
            }
            return allowed;
        }
    }
}
