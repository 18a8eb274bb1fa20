/*
 * A highlightable item that carries its own fixed highlight colour.
 */
using SyreVan.Common;

namespace SyreVan.Grids.Input.Targets;

public interface IFixedHighlightable : IHighlightable
{
    Color HighlightColor { get; }
}
