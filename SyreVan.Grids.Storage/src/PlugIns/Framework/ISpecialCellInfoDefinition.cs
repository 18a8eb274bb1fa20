/*
 * Declares the description every special cell definition exposes: cell type and subtype, display
 * texts, browser visibility, thumbnail shape, a single-instance flag, sort order, image, category
 * and commands. The auto-content, live-cell and workspace definition interfaces all extend it.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    public interface ISpecialCellInfoDefinition
    {
        CellType CellType { get; }
        string CellSubType { get; }
        string DisplayName { get; }
        string ShortDescription { get; }
        string LongDescription { get; }
        bool IsDisplayedInBrowser { get; }
        bool HasWideThumbnail { get; }
        bool ThereCanOnlyBeOne { get; }
        int SortOrder { get; }
        ISymbol Image { get; }
        CommandCategory Category { get; }
        IEnumerable<CommandDefinition> Commands { get; }
    }
}
