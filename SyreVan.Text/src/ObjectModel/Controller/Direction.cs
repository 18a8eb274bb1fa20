/*
 * Two movement directions; every other name aliases Forwards or Backwards.
 */
namespace SyreVan.Text.ObjectModel.Controller
{
    public enum Direction
    {
        Forwards,
        Backwards,
        Forward = Forwards,
        Backward = Backwards,
        Left = Backwards, Previous = Backwards, Right = Forwards
    }
}
