/*
 * Builds a detached deep copy of a grid view model for thumbnail rendering. CreateFrozenClone
 * constructs a FrozenGridViewModelClone, which copies the grid's identity, background, row and
 * column sizes and appearance settings. It rebuilds every visible cell from a cloned model through
 * CloneGridCell, and then fills the clone's auto-content cells by running a paginator over each
 * group of them. The Clone extensions below copy the storage models field by field into new
 * objects. Disposable parts are registered on the clone with AddDisposable, so they are released
 * along with it.
 */
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Text.TextProcessing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;

public static class GridCloningExtensions
{
    /// <summary>
    /// Create a deep-copy clone of the entire state of a grid, which may then be rendered on a background thread.
    /// </summary>
    public static ISupportsThumbnailGeneration CreateFrozenClone(this GridViewModel grid)
    {
        var clone = new FrozenGridViewModelClone(grid);
        // Auto-content is filled after construction because it works on the clone's VisibleCells.
        // The culture and grid model it needs are read from the original grid.
        ForceGenerateAutoContent(clone, grid);
        return clone;
    }

    /// <summary>
    /// Forces auto-content plugins to generate their cells so that they are visible in the thumbnail.
    /// </summary>
    static void ForceGenerateAutoContent(this ISupportsThumbnailGeneration grid, GridViewModel originalGrid)
    {
        // GroupedAutoContentCells gathers the clone's auto-content cells by source key. Each group
        // gets its own source, created for thumbnail content, and its own paginator; both are
        // disposed at the end of that iteration.
        foreach (KeyValuePair<string, CellViewModelBase[]> kvp in grid.VisibleCells.GroupedAutoContentCells())
        {
            using AutoContentSource source = GridApp.PlugInDefinitions.CreateAutoContentSource(kvp.Key, useThumbnailContent: true);
            using AutoContentPaginator paginator = new(originalGrid.GridSet.CultureInfo, source, kvp.Value);
            // The source is told about the original grid's model before UpdateCells fills the
            // cells handed to the paginator, which are the clone's cells.
            paginator.Source.OnGridChanged(originalGrid.Model.Grid);
            paginator.UpdateCells(true);
        }
    }

    /// <summary>
    /// Deep-copy clone a single grid cell, including immutable default styling data.
    /// </summary>
    static CellViewModelBase CloneGridCell(this CellViewModelBase cell, TextProcessor textProcessor, AutoContentCommandCollectionList gridAutoContentCommands)
    {
        // The model is cloned first, so that both the style lookup and the content view model
        // below are built on the copy and not on the live cell.
        Cell cellModel = cell.Model.Clone();

        // The grid set style is looked up from the original grid set using the copied cell style.
        // Its model is cloned again before wrapping, so the wrapper does not hold the grid set's
        // own style model.
        CellStyleContentViewModel cellStyle = new CellStyleContentViewModel(
            new GridSetStyleViewModel(CellContentViewModelFactory.GetGridSetStyleBasedOn(cell.Grid.GridSet, cellModel.Content.Style).Model.Clone()),
            cellModel.Content.Style);

        // Content is built with no plug-in manager. It uses the text processor and auto-content
        // commands passed in from the clone's constructor, which every cell shares.
        CellContentViewModel content = CellContentViewModelFactory.Create(cell.Grid.Language, cellModel.Content, textProcessor, cellStyle, gridAutoContentCommands, plugInManager: default);

        // Row and column counts are captured now, so that the frozen cell can lay itself out
        // without a grid view model; it is given null for that.
        return new FrozenCellViewModel(cellModel, content, cell.Grid.RowDefinitions.Count, cell.Grid.ColumnDefinitions.Count);
    }

    #region Grid model cloning

    static Cell Clone(this Cell cell) => new()
    {
        X = cell.X,
        Y = cell.Y,
        ColumnSpan = cell.ColumnSpan,
        RowSpan = cell.RowSpan,
        ScanBlock = cell.ScanBlock,
        Visibility = cell.Visibility,
        Content = Clone(cell.Content)
    };

    /// <summary>
    /// A null CaptionAndImage stays null. The copy always gets an empty command collection, so a
    /// cloned cell carries none of the original's commands.
    /// </summary>
    static CellContentModel Clone(this CellContentModel m) => new()
    {
        ContentType = m.ContentType,
        ContentSubType = m.ContentSubType,
        ContentSubSubType = m.ContentSubSubType,
        CaptionAndImage = m.CaptionAndImage == null ? null : Clone(m.CaptionAndImage),
        Parameters = m.Parameters?.Clone(),
        Style = Clone(m.Style),
        Commands = new()
    };

    static StyleCellContent Clone(this StyleCellContent style)
    {
        StyleCellContent t = new();
        t.CopyPropertiesFrom(style);
        return t;
    }

    public static AppearanceSettings Clone(this AppearanceSettings settings) => new()
    {
        CellSpacing = settings.CellSpacing,
        HideEmptyCells = settings.HideEmptyCells,
        TextAtTop = settings.TextAtTop,
        Theme = settings.Theme,
        ComputerControlCellSize = settings.ComputerControlCellSize
    };

    static CaptionAndImageCellContent Clone(this CaptionAndImageCellContent captionAndImage) => new()
    {
        Caption = captionAndImage.Caption,
        Image = captionAndImage.Image?.Clone(),
        AudioDescription = captionAndImage.AudioDescription
    };

    /// <summary>
    /// Each column becomes a new ColumnDefinition holding only its Width. Entries that are not
    /// ISynchronisingViewModel&lt;ColumnDefinition&gt; are dropped by OfType. The row version below
    /// does the same with Height.
    /// </summary>
    static ColumnDefinitionViewModelCollection Clone(this ColumnDefinitionViewModelCollection collection) => new(
        collection.OfType<ISynchronisingViewModel<ColumnDefinition>>()
        .Select(vm => new ColumnDefinition() { Width = vm.Model.Width }).ToObservableCollection(), true);

    static RowDefinitionViewModelCollection Clone(this RowDefinitionViewModelCollection collection) => new(
        collection.OfType<ISynchronisingViewModel<RowDefinition>>()
        .Select(vm => new RowDefinition() { Height = vm.Model.Height }).ToObservableCollection(), true);

    /// <summary>
    /// A solid colour is copied by value, and an image background becomes an in-memory one built
    /// from the image's GetImageData. Any other type, and also a null background, throws
    /// ArgumentOutOfRangeException; in the null case the message has an empty type name.
    /// </summary>
    static GridBackground Clone(this GridBackground background) => background switch
    {
        SolidColorGridBackground solidColor                 => new SolidColorGridBackground(solidColor.Color),
        ImageGridBackground      image                      => new InMemoryImageGridBackground(image.GetImageData),
        _                                                   => throw new ArgumentOutOfRangeException($"Unexpected type {background?.GetType().Name}"),
    };

    static AutoContentCommandCollectionList Clone(this AutoContentCommandCollectionList autoContentCommandsList) => new(autoContentCommandsList.Select(a => a.Clone()));

    static AutoContentCommandCollection Clone(this AutoContentCommandCollection autoContentCommands) => new()
    {
        AutoContentType = autoContentCommands.AutoContentType,
        Commands = autoContentCommands.Commands.Clone()
    };

    static CommandCollection Clone(this CommandCollection commands) => new(commands.Select(c => c.Clone()).ToList());

    #endregion

    #region Nested types

    class FrozenGridViewModelClone : ViewModelBase, ISupportsThumbnailGeneration
    {
        public FrozenGridViewModelClone(GridViewModel grid)
        {
            // One text processor, for the locale of the grid's language, is created here and
            // shared by every cloned cell.
            TextProcessor textProcessor = TextUtility.CreateDefaultTextProcessor(GridApp.Locales[grid.Language]);
            // The grid's auto-content commands are cloned once, and that single copy is passed to
            // every cell.
            AutoContentCommandCollectionList autoContentCommands = grid.Model.Grid.AutoContentCommands.Clone();

            this.Name = grid.Name;
            this.GridGuid = grid.GridGuid;
            this.Language = grid.Language;

            this.ThumbnailPath = grid.ThumbnailPath;

            this.IsComputerControl = grid.IsComputerControl;

            this.Background = AddDisposable(grid.Background.Clone());

            this.RowDefinitions = AddDisposable(grid.RowDefinitions.Clone());
            this.ColumnDefinitions = AddDisposable(grid.ColumnDefinitions.Clone());
            this.AppearanceSettings = AddDisposable(grid.AppearanceSettings.Clone());

            // Cells whose IsVisible is false are left out of the clone entirely.
            this.VisibleCells = [.. grid.Cells
                .Where(c => c.IsVisible)
                .Select(c => AddDisposable(c.CloneGridCell(textProcessor, autoContentCommands)))];
        }

        public bool AreAuditoryPromptsVisible => false;
        /// <summary>
        /// Unlike the other properties, the skin tone is read from the current user settings on
        /// each access instead of being fixed when the clone is made.
        /// </summary>
        public SyreVan.Symbols.SkinTone SkinTone => GridApp.User.Settings.SymbolSettings.SkinTone;

        public string Name { get; }
        public string Language { get; }
        public string GridGuid { get; }
        public string ThumbnailPath { get; }

        public bool IsComputerControl { get; }

        public GridBackground Background { get; }
        public IEnumerable<CellViewModelBase> VisibleCells { get; }
        public GridSetAppearanceViewModel AppearanceSettings { get; }
        public RowDefinitionViewModelCollection RowDefinitions { get; }
        public ColumnDefinitionViewModelCollection ColumnDefinitions { get; }
    }

    /// <summary>
    /// Frozen view model for rendering a snapshot of a grid on a background thread.
    /// </summary>
    class FrozenCellViewModel(Cell model, CellContentViewModel cellContentViewModel, int gridRows, int gridColumns) : CellViewModel(gridViewModel: null, model, cellContentViewModel)
    {
        protected override int? GridRowCount { get; } = gridRows;
        protected override int? GridColumnCount { get; } = gridColumns;
        public override CellContentViewModel Content { get => _content; set => base.Content = value; }
    }

    #endregion
}
