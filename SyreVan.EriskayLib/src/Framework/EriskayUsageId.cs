/*
 * Defines HID usage pages and usages, and combines them into 32-bit usage IDs with the page in the
 * upper 16 bits and the usage in the lower 16.
 */
using System;

namespace SyreVan.EriskayLib.Framework;

internal enum HidUsage : ushort
{
    HID_VENDOR_USAGE = 0x01,
    SB_HID_USAGE_SSJ_PORT_GROUP_FIXED_CP = 0x02,
    SB_HID_USAGE_SSJ_PORT_GROUP_REMOVABLE_WIRELESS_CP = 0x04,
    SB_HID_USAGE_SSJ_PRESSED = 0x3100,
    SB_HID_USAGE_SSJ_DETECT = 0x3200,
    SB_HID_USAGE_SSJ_SIM_EN = 0x3300,
    SB_HID_USAGE_SSJ_SIM = 0x3400,
}
internal enum HidUsagePage : ushort
{
    HID_USAGE_CONSUMER = 0x0C,
    HID_VENDOR_USAGE_PAGE = 0xFF00,
    SB_HID_HIDCMD_USAGE_PAGE = 0xFF01,
    SB_HID_SSJ_USAGE_PAGE = 0xFF02,
    SB_HID_HMI_BUTTONS_USAGE_PAGE = 0xFF03,
}
internal enum EriskayUsageId : UInt32
{
    UtilityKeys = ((UInt32)HidUsagePage.HID_USAGE_CONSUMER << 16) | (UInt32)HidUsage.HID_VENDOR_USAGE,

    HidCmd = ((UInt32)HidUsagePage.SB_HID_HIDCMD_USAGE_PAGE << 16) | (UInt32)HidUsage.HID_VENDOR_USAGE,

    SSJFeature = ((UInt32)HidUsagePage.SB_HID_SSJ_USAGE_PAGE << 16) | (UInt32)HidUsage.HID_VENDOR_USAGE,

    TouchButtons = ((UInt32)HidUsagePage.SB_HID_HMI_BUTTONS_USAGE_PAGE << 16) | (UInt32)HidUsage.HID_VENDOR_USAGE,

    /// <summary>
    /// Shares page 0xFF02 with SSJFeature; only the low usage differs, 0x02 here against 0x01.
    /// </summary>
    Switches = ((UInt32)HidUsagePage.SB_HID_SSJ_USAGE_PAGE << 16) | (UInt32)HidUsage.SB_HID_USAGE_SSJ_PORT_GROUP_FIXED_CP,

    RemotePowerButton = ((UInt32)HidUsagePage.SB_HID_SSJ_USAGE_PAGE << 16) | (UInt32)HidUsage.SB_HID_USAGE_SSJ_PORT_GROUP_REMOVABLE_WIRELESS_CP,

    SSJUsagePressed = ((UInt32)HidUsagePage.SB_HID_SSJ_USAGE_PAGE << 16) | (UInt32)HidUsage.SB_HID_USAGE_SSJ_PRESSED,

    SSJUsageDetect = ((UInt32)HidUsagePage.SB_HID_SSJ_USAGE_PAGE << 16) | (UInt32)HidUsage.SB_HID_USAGE_SSJ_DETECT,

    /// <summary>
    /// Example: page 0xFF02 shifted left by 16 gives 0xFF020000, and OR with usage 0x3300 gives
    /// 0xFF023300. TryParseSwitchOutputFeature matches item usages against this value and
    /// SSJUsageOutput.
    /// </summary>
    SSJUsageOutputEnable = ((UInt32)HidUsagePage.SB_HID_SSJ_USAGE_PAGE << 16) | (UInt32)HidUsage.SB_HID_USAGE_SSJ_SIM_EN,

    SSJUsageOutput = ((UInt32)HidUsagePage.SB_HID_SSJ_USAGE_PAGE << 16) | (UInt32)HidUsage.SB_HID_USAGE_SSJ_SIM,
};
