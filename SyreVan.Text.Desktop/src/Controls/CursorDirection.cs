/*
 * Names the two horizontal directions, Left as 0 and Right as 1.
 */
namespace SyreVan.Text.Controls
{
    enum CursorDirection
    {
        Left = 0,
        Right = 1,
    }
}
