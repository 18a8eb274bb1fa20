/*
 * Extends the special-cell definition with live-cell details: its LiveCellType, caption
 * editability, command-preview symbolizing, and parameter definitions.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    public interface ILiveCellInfoDefinition : ISpecialCellInfoDefinition
    {
        LiveCellType LiveCellType { get; }
        bool IsCaptionEditable { get; }
        bool SymbolizeCommandPreview { get; }
        IEnumerable<ParameterDefinition> ParameterDefinitions { get; }
    }
}
