/*
 * Gives highlight priorities as integers. Prolonged activation has 0 and highlight flash has 1;
 * each AccessDeviceType maps to its enum value plus 2, and the indicator uses the enum's value
 * count plus 2.
 */
namespace SyreVan.Grids.Input.Util
{
    using System;
    using SyreVan.Grids.Storage.Grid3.ComputerSettings;

    public static class AccessDeviceHighlightPriority
    {
        public const int ProlongedActivationPriority = 0;

        public const int HighlightFlashPriority = 1;

        public static readonly int IndicatorPriority = Enum.GetValues(typeof(AccessDeviceType)).Length + 2;

        public static int ToPriority(this AccessDeviceType accessDeviceType)
        {
            return (int)accessDeviceType + 2;
        }
    }
}
