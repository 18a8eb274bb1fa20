/*
 * Platform-neutral wrapping modes, named after the three WPF TextWrapping members.
 */
namespace SyreVan.Text.Controls.Framework
{
    enum PlatformTextWrapping
    {
        WrapWithOverflow,
        NoWrap,
        Wrap,
    }
}
