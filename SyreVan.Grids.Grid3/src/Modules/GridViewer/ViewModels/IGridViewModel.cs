/*
 * Declares a live grid view model that extends the thumbnail and binding contracts. It exposes
 * cells, paginators, commands, background, alignment, user language and its owning grid set. It
 * reports home, keyboard and edit states and builds cell view models from stored cells. Alignment
 * can be set one axis at a time or both together.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Files;
using SyreVan.Grids.Grid3.Framework.Localization;
using SyreVan.Grids.Grid3.Framework.Messaging;
using SyreVan.Grids.Grid3.Framework.Metrics;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.FileHandlers.MyStuffPropertyEditor;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Communication;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.LinkToGrid;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Input.Events;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Grids;

using GridSet = SyreVan.Grids.Storage.Grid3.GridSet;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
  public interface IGridViewModel : ISupportsThumbnailGeneration
  {
    AutoContentPaginatorCollection AutoContentPaginators { get; }

    /// <summary>
    /// Adds a setter over the Background that IGridViewBindings declares read-only; through a base
    /// reference only the getter is reachable.
    /// </summary>
    GridBackground Background { get; set; }

    CellViewModelCollection Cells { get; }

    CommandCollection Commands { get; set; }

    /// <summary>
    /// Returns the WindowAlignment struct by value, so changing fields on a copy has no effect;
    /// SetCurrentAlignment is how the alignment is updated.
    /// </summary>
    WindowAlignment CurrentAlignment { get; }

    IGridSetViewModel GridSet { get; }

    string GroupName { get; }
    HorizontalAlignment HorizontalAlignment { get; set; }
    bool IsComputerControl { get; set; }
    bool IsEditMode { get; }
    bool IsHomeGrid { get; }
    bool IsKeyboardGrid { get; }
    GridContainer Model { get; }
    UserLanguage UserLanguage { get; }

    VerticalAlignment VerticalAlignment { get; set; }
    string WorkspaceType { get; }

    IEnumerable<CellViewModelBase> CreateCells(IEnumerable<Cell> cells);

    void ResizeWorkspaceToCoverHiddenCells();

    void SetCurrentAlignment(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment);
  }

  /// <summary>
  /// Mutable struct pairing the two alignment axes; each copy is independent of the others.
  /// </summary>
  public struct WindowAlignment
  {
    public HorizontalAlignment HorizontalAlignment;
    public VerticalAlignment VerticalAlignment;
  }
}
