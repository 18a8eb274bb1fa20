/*
 * Highlights are keyed by priority: each priority can be applied, tested, marked as unhighlighted
 * or removed, and removal can affect colours only. Items can also flash their background, and they
 * expose a prolonged-activation colour and a dot colour change event.
 */
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Common;

namespace SyreVan.Grids.Input.Targets;

public interface IHighlightable
{
    void Highlight(CellHighlightStyles highlightStyle, int priority, Color color, bool canUpdateZ, bool multiple);
    void FlashCellBackground(CellHighlightStyles highlightStyle, Color color);

    bool IsHighlighted(int priority);
    void SetUnHighlight(int priority, bool value);

    void RemoveHighlight(int priority, bool colorsOnly = false);

    event EventHandler HighlightDotColorChanged;
    Color ProlongedActivationColor { get; }
}
