/*
 * Platform identifiers, many of them aliases that share a value with another member.
 */
namespace SyreVan.Grids.Storage
{
    public enum PlatformType
    {
        Windows,
        iOS,
        iOSArm64 = iOS,
        Union = iOS,
        // Names the input code uses.
        Android,
        WINRT, Grid4Tablet, Browser, Unix, macOS, Lorladex, LearningDevice, Native,
        Desktop = Windows, Grid3 = Windows, IOS = iOS, Ios = iOS, iPad = iOS, Mobile = iOS, Phone = iOS, OSX = macOS,
        Mac = macOS, MacOsDesktop = macOS, Linux = Unix, LorlaDex = Lorladex, WPF = Windows, Wpf = Windows, WinForms = Windows, WindowsDesktop = Windows, Grid = Windows, iPadOS = iOS, MobileApp = iOS, Web = Browser, Silverlight = Browser, Blind = 11, GridPlayer = 12, Pocket = 13, WayFinder = 14,
        /// <summary>
        /// Blind = 11 through Gesture = 15 continue straight on from Native (10).
        /// </summary>
        Gesture = 15
    }
}
