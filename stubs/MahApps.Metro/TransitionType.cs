/*
 * Stand-in for MahApps.Metro (not served): the transition directions that SyreVan.FluentUI's
 * TransitioningContentControl animates.
 */
namespace MahApps.Metro.Controls
{
    public enum TransitionType
    {
        Default,
        Up,
        Down,
        Right,
        Left,
    }
}
