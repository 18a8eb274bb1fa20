/*
 * Wraps one stored grid as a bindable view model. The constructor builds column, row and cell view
 * model collections from the grid model. It then adds the cells, drops overlapping ones, trims the
 * grid to at most 25 columns and 20 rows, and invalidates the auto-content cells. Most setters
 * write straight into the underlying grid and raise change notification. Each cell view model
 * comes from a callback, fed with content from CellContentViewModelFactory. When workspace
 * resizing is allowed, a display-only resize action widens the workspace cell sideways over
 * neighbouring cells.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.Annotations;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
	public class GridViewModel : ViewModelBase, ISynchronisingViewModel<GridContainer>, IGridViewModel,
		ISupportsThumbnailGeneration, IGridViewBindings, IUserLanguageProvider
	{
		private readonly IPlugInManager _plugInManager;
		/// <summary>
		/// Builds a cell view model from this grid, the cell model and its content view model;
		/// CreateCellViewModel is used when the constructor gets null.
		/// </summary>
		private readonly Func<GridViewModel, Cell, CellContentViewModel, CellViewModelBase> _createCellCallback;
		private readonly Grid _grid;
		private readonly GridEditingContext _gridEditingContext;
		/// <summary>
		/// Created on first read of VisibleCells.
		/// </summary>
		private VisibleCellViewModelCollection _visibleCells;
		private GridBackground _background;
		/// <summary>
		/// Per-display alignment overrides set through SetCurrentAlignment; null means
		/// CurrentAlignment falls back to the grid's stored alignment.
		/// </summary>
		private HorizontalAlignment? _currentHorizontalAlignment;
		private VerticalAlignment? _currentVerticalAlignment;

		/// <summary>
		/// Re-raised with the appearance settings object as sender whenever its HideEmptyCells
		/// property changes.
		/// </summary>
		internal event EventHandler HideEmptyCellsChanged;


		public IGridSetViewModel GridSet { get; }

		public GridContainer Model { get; }

		public string Name => Model.Name;

		public string GridGuid => Model.GridGuid;

		public string Language => GridSet.Settings.Language;

		public UserLanguage UserLanguage => GridSet.Locale.Settings;

		public string ThumbnailPath => GridThumbnailStorage.GetFullGridThumbnailPath(Model);

		public SkinTone SkinTone => GridApp.User.Settings.SymbolSettings.SkinTone;

		public GridSetAppearanceViewModel AppearanceSettings => GridSet?.AppearanceSettings;

		public AutoContentPaginatorCollection AutoContentPaginators { get; }

		public ColumnDefinitionViewModelCollection ColumnDefinitions { get; }

		public RowDefinitionViewModelCollection RowDefinitions { get; }

		public CellViewModelCollection Cells { get; }


		public CommandCollection Commands
		{
			get { return _grid.Commands; }

			set
			{
				_grid.Commands = value;
				NotifyOfPropertyChange(nameof(Commands));
			}
		}

		public IEnumerable<CellViewModelBase> VisibleCells
		{
			// Created once on first access and registered for disposal with this view model.
			get { return _visibleCells ?? (_visibleCells = AddDisposable(new VisibleCellViewModelCollection(Cells))); }
		}

		public GridBackground Background
		{
			get { return _background; }
			set
			{
				// Null is rejected before any field or grid state is touched.
				if (value == null)
					throw new ArgumentNullException();

				_background = value;
				if (value is SolidColorGridBackground)
				{
					// A solid colour clears any stored image, while an image background leaves the
					// stored colour as it is.
					_grid.BackgroundColour = ((SolidColorGridBackground)value).Color;
					_grid.BackgroundImage = null;
				}
				else if (value is ImageGridBackground)
				{
					// The image stream is disposed as soon as FromStream returns.
					using (var imageStream = ((ImageGridBackground)value).GetImageData())
						_grid.BackgroundImage = FileData.FromStream(".png", imageStream, false);
				}
				else
				{
					// Any other GridBackground subtype is rejected.
					throw new ArgumentOutOfRangeException();
				}

				NotifyOfPropertyChange(nameof(Background));
			}
		}

		public string GroupName
		{
			get
			{
				// Only the first " - " counts: "Food - Fruit - Red" gives "Food", and a name
				// without the separator gives an empty string.
				var index = Name.IndexOf(" - ");
				if (index != -1)
					return Name.Substring(0, index).Trim();

				return string.Empty;
			}
		}

		public bool IsHomeGrid => GridSet != null && GridSet.HomeGridName == Name;

		public bool IsKeyboardGrid => GridSet != null && GridSet.KeyboardGridName == Name;

		public bool IsComputerControl
		{
			get { return _grid.ComputerControl; }
			set
			{
				if (_grid.ComputerControl != value)
				{
					_grid.ComputerControl = value;
					NotifyOfPropertyChange(nameof(IsComputerControl));
				}
			}
		}

		public bool IsEditMode
		{
			// Edit mode means the grid was built without a plug-in manager.
			get { return _plugInManager == null; }
		}

		/// <inheritdoc />
		public string WorkspaceType
		{
			get
			{
				// Checks run in a fixed order: the print plug-in set wins, then computer control,
				// then the subtype of the workspace cell. SingleOrDefault throws if more than one
				// workspace cell exists.
				if (GridApp.PlugInSet == EnabledPlugInSet.Print)
					return "NoWorkspace";

				if (IsComputerControl)
					return "ComputerControl";

				var workspaceCellViewModel =
					Cells.Select(c => c.Content)
						.Where(c => c.CellType == CellType.Workspace)
						.SingleOrDefault();

				return workspaceCellViewModel != null ? workspaceCellViewModel.CellSubType : "NoWorkspace";
			}
		}

		public virtual bool AreAuditoryPromptsVisible { get { return false; } }


		public WindowAlignment CurrentAlignment { get
		{
			var windowAlignment = new WindowAlignment();
			windowAlignment.HorizontalAlignment = _currentHorizontalAlignment ?? HorizontalAlignment;
			windowAlignment.VerticalAlignment = _currentVerticalAlignment ?? VerticalAlignment;
			return windowAlignment;
		}}

		public void SetCurrentAlignment(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
		{
			// Unknown leaves the matching override unchanged, but change notification is raised in
			// every case.
			if (horizontalAlignment != HorizontalAlignment.Unknown)
				_currentHorizontalAlignment = horizontalAlignment;
			if (verticalAlignment != VerticalAlignment.Unknown)
				_currentVerticalAlignment = verticalAlignment;

			NotifyOfPropertyChange(nameof(CurrentAlignment));
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return _grid.HorizontalAlignment;
			}
			set
			{
				// The grid is written and notification raised only when the value actually
				// changes.
				if (_grid.HorizontalAlignment != value)
				{
					_grid.HorizontalAlignment = value;
					NotifyOfPropertyChange(nameof(HorizontalAlignment));
				}
			}
		}
		public VerticalAlignment VerticalAlignment
		{
			get
			{
				return _grid.VerticalAlignment;
			}
			set
			{
				if (_grid.VerticalAlignment != value)
				{
					_grid.VerticalAlignment = value;
					NotifyOfPropertyChange(nameof(VerticalAlignment));
				}
			}
		}


		/// <summary>
		/// The order matters. Cells is created with the grid's original column and row counts, then
		/// the cells are added and overlaps removed. Trimming follows, and paginators are
		/// invalidated only once the cell set is final.
		/// </summary>
		public GridViewModel(GridSetViewModel gridSetViewModel, GridContainer gridContainer, IPlugInManager plugInManager, bool useThumbnailContent, Func<GridViewModel, Cell, CellContentViewModel, CellViewModelBase> createCellCallback = null, bool allowResizingWorkspace = false)
		{
			GridSet = gridSetViewModel;
			Model = gridContainer;
			_plugInManager = plugInManager;
			_createCellCallback = createCellCallback ?? CreateCellViewModel;

			_grid = gridContainer.Grid;
			ColumnDefinitions = AddDisposable(new ColumnDefinitionViewModelCollection(_grid.ColumnDefinitions, useThumbnailContent));
			RowDefinitions = AddDisposable(new RowDefinitionViewModelCollection(_grid.RowDefinitions, useThumbnailContent));
			Cells = AddDisposable(new CellViewModelCollection(gridContainer.Grid.ColumnDefinitions.Count,
				gridContainer.Grid.RowDefinitions.Count, _grid.Cells, CreateCell));
			_background = GridBackground.Create(_grid);

			AutoContentPaginators = AddDisposable(new AutoContentPaginatorCollection(this, plugInManager, useThumbnailContent));

			foreach (var cell in CreateCells(_grid.Cells))
				Cells.Add(cell);

			List<CellViewModelBase> removedCells;
			Cells.RemoveOverlappingCells(out removedCells);

			// For example, a stored grid with 30 columns loses its last 5 column definitions.
			while (ColumnDefinitions.Count > 25)
				ColumnDefinitions.RemoveAt(ColumnDefinitions.Count - 1);

			while (RowDefinitions.Count > 20)
				RowDefinitions.RemoveAt(RowDefinitions.Count - 1);

			AutoContentPaginators.InvalidateGridAutoContentCells();


			AddDisposableEventHandler(
				h => GridSet.AppearanceSettings.PropertyChanged += h,
				h => GridSet.AppearanceSettings.PropertyChanged -= h,
				OnAppearanceSettingsPropertyChanged);

			if (allowResizingWorkspace)
			{
				// The context targets this view model so that resize actions can later be undone.
				_gridEditingContext = new GridEditingContext() { Target = this };

				var workspaceCell = Cells.FirstOrDefault(c => c.Content.CellType == CellType.Workspace);
				if (workspaceCell != null)
				{
					ResizeWorkspaceToCoverHiddenCells(workspaceCell);

					// Something is resetting the workspace to its original size when grid target area size is changed!?
					//		 This will re-apply our adjustment.
					AddDisposableEventHandler<EventHandler>(
						h => GridApp.ComputerSettingsChanged += h,
						h => GridApp.ComputerSettingsChanged -= h,
						(_, _) => ResizeWorkspaceToCoverHiddenCells(workspaceCell));
				}
			}
		}

		[ExposedForTesting(Description = "Legacy: it's been here a while.")]
		public void ResizeWorkspaceToCoverHiddenCells()
		{
			// Throws when no workspace cell exists. It also needs the editing context, which is
			// only created when allowResizingWorkspace is true.
			ResizeWorkspaceToCoverHiddenCells(Cells.First(c => c.Content.CellType == CellType.Workspace));
		}

		private void ResizeWorkspaceToCoverHiddenCells(CellViewModelBase workspaceCell)
		{
			// Undoing every earlier action restarts from the stored layout, so repeated calls
			// (such as on each settings change) do not stack widenings.
			while (_gridEditingContext.HasActionsToUndo)
				_gridEditingContext.UndoLastAction();

			var column = workspaceCell.Column;
			var columnSpan = workspaceCell.ColumnSpan;

			int delta;
			// Leftward growth. A workspace at column 2 with span 2 and free single-span cells in
			// columns 1 and 0 grows to column 0, span 4. It stops when column -1 is out of range.
			while (CanExpand(column - 1, workspaceCell.Row, workspaceCell.RowSpan, out delta))
			{
				column -= delta;
				columnSpan += delta;
			}

			// Rightward growth continues until a column is out of range, mismatched or holds
			// required features.
			while (CanExpand(column + columnSpan, workspaceCell.Row, workspaceCell.RowSpan, out delta))
				columnSpan += delta;

			if (column != workspaceCell.Column || columnSpan != workspaceCell.ColumnSpan)
			{
				// The rectangle holds deltas, not positions. Going from column 2, span 2 to column
				// 0, span 4 gives x -2 and width 2, with rows unchanged.
				var resizeParams = new Int32Rect(
						x: column - workspaceCell.Column, y: 0,
						width: columnSpan - workspaceCell.ColumnSpan, height: 0);
				// The resize is display-only and goes through the editing context so the next call
				// can undo it.
				var resizeCellAction = new ResizeCellAction(new[] { workspaceCell }, resizeParams, displayOnly: true);
				_gridEditingContext.DoAction(resizeCellAction);
			}
		}

		/// <summary>
		/// Hit-tests every row of the span at one column. Expansion is allowed only if all hits
		/// share one column span and none has required features configured. The out value is the
		/// first hit's span, or 1 when the column is outside the grid.
		/// </summary>
		private bool CanExpand(int column, int row, int rowSpan, out int columnSpan)
		{
			if (column < 0 || column >= Cells.ColumnCount)
			{
				columnSpan = 1;
				return false;
			};

			var cellsToCheck = Enumerable.Range(row, rowSpan).Select(r => Cells.HitTest(column, r)).ToArray();

			columnSpan = cellsToCheck.First().ColumnSpan;
			foreach (var cell in cellsToCheck)
			{
				if (cell.ColumnSpan != columnSpan)
					return false; // Different sized cell found

				// A cell with configured required features must stay visible, so it blocks
				// expansion.
				if (cell.SetAreRequiredFeaturesConfigured())
					return false; // Cell has required features; we cannot discard it
			}

			return true;
		}

		private void OnAppearanceSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(GridSetAppearanceViewModel.HideEmptyCells))
				HideEmptyCellsChanged?.Invoke(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Used by CellViewModelCollection for a position: adds a new cell model to the grid and
		/// its view model to Cells.
		/// </summary>
		private CellViewModelBase CreateCell(int column, int row)
		{
			var cell = new Cell { X = column, Y = row };
			_grid.Cells.Add(cell);
			var cellViewModel = CreateCell(cell);
			Cells.Add(cellViewModel);
			return cellViewModel;
		}

		private CellViewModelBase CreateCell(Cell cell)
		{
			// Each cell view model is registered for disposal with this grid view model.
			return AddDisposable(_createCellCallback(this, cell, CellContentViewModelFactory.Create(_plugInManager, this, cell.Content)));
		}

		public IEnumerable<CellViewModelBase> CreateCells(IEnumerable<Cell> cells)
		{
			var cellViewModels = new List<CellViewModelBase>();

			// A cell whose view model throws is logged and skipped, so the result can be shorter
			// than the input.
			foreach (var cell in cells)
			{
				try
				{
					cellViewModels.Add(CreateCell(cell));
				}
				catch (Exception e)
				{
					Logger.Instance.ErrorFormat("Caught exception creating CellViewModel: {0}", e);
				}
			}

			return cellViewModels;
		}

		public static CellViewModel CreateCellViewModel(GridViewModel gridViewModel, Cell model, CellContentViewModel cellContentViewModel)
		{
			return new CellViewModel(gridViewModel, model, cellContentViewModel);
		}
	}
}
