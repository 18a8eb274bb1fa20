/*
 * Exposes the read-only data a grid view binds to: name, language, skin tone, computer-control
 * flag, background, prompt visibility, visible cells, appearance, and row and column definitions.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
  // used to isolate generation of "live binding" data objects from the live viewer object graph
  public interface IGridViewBindings
  {
    string                    Name { get; }
    string                    Language { get; }
    SkinTone                  SkinTone { get; }
    bool                      IsComputerControl { get; }
    GridBackground            Background { get; }
    bool                      AreAuditoryPromptsVisible { get; }
    /// <summary>
    /// As an IEnumerable of CellViewModelBase, this gives consumers forward iteration only, with no
    /// count or index.
    /// </summary>
    IEnumerable<CellViewModelBase> VisibleCells { get; }
    GridSetAppearanceViewModel AppearanceSettings { get; }
    RowDefinitionViewModelCollection RowDefinitions { get; }
    ColumnDefinitionViewModelCollection ColumnDefinitions { get; }
  }
}
