/*
 * Holds the device's vendor and product IDs, a serial string, and three bytes per LED.
 */
namespace SyreVan.EriskayLib.Framework;

internal static class EriskayConsts
{
    public const string EriskayDeviceSerial = "EB70DF745F8BD38F";
    public const int ProductId = 0x1001;
    public const int VendorID = 0x3706;
    public const int BytesPerLed = 3;
}
