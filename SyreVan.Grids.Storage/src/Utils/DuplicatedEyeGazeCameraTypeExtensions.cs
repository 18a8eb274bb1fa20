/*
 * Maps each DuplicatedEyeGazeCameraType value to its EyeGazeCameraType, display name and icon
 * name. The three switches cover the same two values, so a new value needs a case in each of them;
 * any value without a case throws NotImplementedException naming the type and the value.
 */
using System;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Storage.Utils
{
    public static class DuplicatedEyeGazeCameraTypeExtensions
    {
        public static EyeGazeCameraType ToTrueCameraType(this DuplicatedEyeGazeCameraType type)
        {
            switch (type)
            {
                case DuplicatedEyeGazeCameraType.Vida:
                    return EyeGazeCameraType.vidaGAZEMOBILE;
                case DuplicatedEyeGazeCameraType.SmartEye:
                    return EyeGazeCameraType.SMARTEYE;
                default:
                    // The message uses the enum's name through nameof, giving "Unexpected
                    // DuplicatedEyeGazeCameraType - 5" for an undefined value 5.
                    throw new NotImplementedException(
                        $"Unexpected {nameof(DuplicatedEyeGazeCameraType)} - {type}");
            }
        }

        public static string ToDisplayName(this DuplicatedEyeGazeCameraType type)
        {
            // The returned texts are fixed strings and are not passed through translation.
            switch (type)
            {
                case DuplicatedEyeGazeCameraType.Vida:
                    return "Vida";
                case DuplicatedEyeGazeCameraType.SmartEye:
                    return "Smart Eye";
                default:
                    throw new NotImplementedException(
                        $"Unexpected {nameof(DuplicatedEyeGazeCameraType)} - {type}");
            }
        }

        public static string ToIconName(this DuplicatedEyeGazeCameraType type)
        {
            switch (type)
            {
                case DuplicatedEyeGazeCameraType.Vida:
                    return "alea_alt";
                case DuplicatedEyeGazeCameraType.SmartEye:
                    return "smarteye_alt";
                default:
                    throw new NotImplementedException(
                        $"Unexpected {nameof(DuplicatedEyeGazeCameraType)} - {type}");
            }
        }
    }
}
