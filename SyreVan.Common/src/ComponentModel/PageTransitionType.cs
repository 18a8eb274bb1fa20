/*
 * The values carry no explicit numbers, so reordering the members changes them.
 */
namespace SyreVan.ComponentModel
{
    public enum PageTransitionType
    {
        SlideVertical,
        SlideHorizontal,
        Fade,
        Auto,
        Pop,
        Left,
        Right,
    }
}
