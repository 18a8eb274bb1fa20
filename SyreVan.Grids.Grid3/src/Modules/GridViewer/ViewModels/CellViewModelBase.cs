/*
 * Wraps a stored Cell as a bindable view model that places the cell on the grid, decides whether
 * it and its content are shown, and keeps its content view model in step with the stored model.
 * Position and span come from the model unless a display-only override is set. The constructor
 * subscribes to the grid's hide-empty-cells event, to changes in the grid's row and column
 * definitions, and to the content's property changes, and OnDispose removes the same handlers.
 * Visibility values combine the grid's hide-empty setting, the cell's visibility mode, whether the
 * content is empty, and whether the features its commands need are configured.
 */
#nullable enable
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.AppExtensions;
using SyreVan.Grids.Grid3.Framework.AppExtensions.Style;
using SyreVan.Grids.Grid3.Framework.Enums;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CommandsContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Views.Controls;
using SyreVan.Grids.Grid3.Platform.Enums;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public abstract class CellViewModelBase : ViewModelBase
    {
        protected CellContentViewModel _content;

        /// <summary>
        /// Row and column counts used by GridRowCount and GridColumnCount only when the cell has no
        /// grid.
        /// </summary>
        private readonly int? _gridRowCountFallback;
        private readonly int? _gridColumnCountFallback;

        private int? _displayColumn;
        private int? _displayRow;
        private int? _displayColumnSpan;
        private int? _displayRowSpan;

        /// <summary>
        /// Plain backing store for SingleActivation; nothing else in this class reads it.
        /// </summary>
        private bool _singleActivation;

        public GridViewModel? Grid { get; }

        public Cell Model { get; }

        internal CellContentViewModel? AutoContent => _content;


        private Boolean HideEmptyCellsEnabled => Grid?.GridSet.AppearanceSettings.HideEmptyCells ?? false;

        /// <summary>
        /// Taken live from the grid's row definitions when there is a grid, so GridEdges follows
        /// grid resizes; otherwise the fallback passed to the constructor, which may be null.
        /// </summary>
        protected virtual int? GridRowCount => Grid is null ? _gridRowCountFallback : Grid.RowDefinitions.Count;

        protected virtual int? GridColumnCount => Grid is null ? _gridColumnCountFallback : Grid.ColumnDefinitions.Count;

        /// <summary>
        /// True if the features used by the cell's commands are available on the current platform.
        /// </summary>
        public bool MonitorRequiredFeatures { get; private set; } = false;

        /// <summary>
        /// Creates a cell with a new model and resets its content.
        /// </summary>
        protected CellViewModelBase(GridViewModel gridViewModel) : this(gridViewModel, new Cell(), null)
        {
            // The chained constructor received null content, so this builds empty content through
            // the factory; it does nothing when gridViewModel is null.
            ResetContent();
        }

        /// <summary>
        /// Starts true, so a cell whose grid has no platform feature service counts as configured.
        /// </summary>
        private bool _areRequiredFeaturesConfigured = true;

        /// <summary>
        /// Creates a cell for the given model and content, and checks the features its commands require.
        /// </summary>
        protected CellViewModelBase(GridViewModel gridViewModel, Cell model, CellContentViewModel cellContentViewModel, int? gridRowCountFallback = null, int? gridColumnCountFallback = null)
        {
            Model = model;

            _gridRowCountFallback = gridRowCountFallback;
            _gridColumnCountFallback = gridColumnCountFallback;

            // The content is optional; when it is null, no content handler is attached.
            if ((_content = cellContentViewModel) != null)
                _content.PropertyChanged += HandleContentPropertyChanged;

            if ((Grid = gridViewModel) != null)
            {
                Grid.HideEmptyCellsChanged += HandleHideEmptyCellsChanged;

                Grid.ColumnDefinitions.CollectionChanged += OnGridColumnOrRowCollectionChanged;
                Grid.RowDefinitions.CollectionChanged += OnGridColumnOrRowCollectionChanged;
            }

            // Assigned only here, so it reflects the content passed to this constructor.
            MonitorRequiredFeatures = PlatformFeatureService.AreFeaturesAvailableOnPlatform(_content?.CommandsContent.CommandsForExecute, PlatformUtility.PlatformType, false);

            // checks whether the features used by the cell's commands are configured
            SetAreRequiredFeaturesConfigured();
        }

        /// <summary>
        /// True if the features used by the cell's commands are configured.
        /// </summary>
        public bool AreRequiredFeaturesConfigured
        {
            get => _areRequiredFeaturesConfigured;
            private set
            {
                if(value != _areRequiredFeaturesConfigured)
                {
                    _areRequiredFeaturesConfigured = value;
                    NotifyOfPropertyChange(nameof(AreRequiredFeaturesConfigured));
                }
            }

        }

        /// <summary>
        /// Sets AreRequiredFeaturesConfigured using the grid viewer's platform feature service, if there is one.
        /// This can be called elsewhere to refresh the value when a feature has been configured.
        /// </summary>
        public bool SetAreRequiredFeaturesConfigured()
        {
            // Any link in this chain may be null, in which case the earlier value is kept and
            // returned unchanged.
            var pfs = Grid?.GridSet?.GridViewer?.PlatformFeatureService;
            if(pfs != null)
                AreRequiredFeaturesConfigured = pfs.AreFeaturesConfigured(_content?.CommandsContent.CommandsForExecute, Grid!.GridSet.CultureInfo, true);
                 
            return _areRequiredFeaturesConfigured;
        }

        /// <summary>
        /// Stricter than IsVisible: it also needs configured features, treats OccupiedHidden as
        /// hidden, and checks emptiness only when hide-empty-cells is on.
        /// </summary>
        internal bool IsContentVisible => AreRequiredFeaturesConfigured && CellVisibility != CellVisibility.Hidden && CellVisibility != CellVisibility.OccupiedHidden && (!HideEmptyCellsEnabled || !_content.IsEmpty);

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
        [DependsOn(nameof(CellVisibility))]
        public virtual CellContentViewModel Content
        {
            get => _content;
            set
            {
                if (value == null) { throw new ArgumentNullException(); }

                // Checked on both old and new content before the swap, so replacing auto content
                // with plain content, or the reverse, still invalidates the paginators.
                var shouldDestroyAutoContent = ShouldUpdateAutoContent(_content) ||
                                               ShouldUpdateAutoContent(value);

                // The old content is unsubscribed and disposed before it is replaced, because the
                // cell owns its content.
                if (_content != null)
                {
                    _content.PropertyChanged -= HandleContentPropertyChanged;
                    _content.Dispose();
                }

                _content = value;

                // Rebuilds the stored content from the new view model's parts; any optional part
                // that is missing is passed as null.
                Model.Content = new CellContentModel(_content.CellType, _content.CellSubType,
                    _content.CellSubSubType, _content.CaptionAndImageContent?.Model, _content.StyleContent?.Model,
                    _content.CommandsContent?.Model, _content.CellParameters?.Model);

                Grid?.RemoveOtherCellsOfType(this, value.CellType, value.CellSubType, out var preRemovalAction);

                if (shouldDestroyAutoContent)
                {
                    // A null type is passed when the new content is not auto content.
                    var autoContentType = value.CellType == CellType.AutoContent ? value.CellSubType : null;
                    Grid?.AutoContentPaginators.InvalidateGridAutoContentCells(autoContentType);
                }

                // Subscribed only after the swap, so events from the old, disposed content never
                // reach this cell.
                _content.PropertyChanged += HandleContentPropertyChanged;

                NotifyOfPropertyChange(nameof(Content));
            }
        }

        /// <summary>
        /// True for auto-content cells, and for cells with a page command whose direction is Next;
        /// null content gives false.
        /// </summary>
        private static bool ShouldUpdateAutoContent(CellContentViewModel? content) =>
            content is not null &&
            (content.CellType == CellType.AutoContent ||
             (content.CommandsContent is not null && content.CommandsContent.Model is not null
              && content.CommandsContent.Model.Any(c =>
                  c.CommandDefinition is AutoContentPageCommandDefinition &&
                  AutoContentPageCommandDefinition.GetPageDirection(c.Parameters) ==
                  AutoContentPageDirection.Next)));

        private void HandleContentPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Reports a change in the content's emptiness as a change of Content, so values
            // computed from Content, such as IsVisible, are refreshed.
            if (e.PropertyName == nameof(_content.IsEmpty))
                NotifyOfPropertyChange(nameof(Content));
        }

        public int? DisplayColumn
        {
            get => _displayColumn;
            set
            {
                if (_displayColumn == value) return;

                _displayColumn = value;
                // Reports Column rather than DisplayColumn, since Column is the value bindings
                // read.
                NotifyOfPropertyChange(nameof(Column));
            }
        }

        public int Column
        {
            // A display override wins over the stored position. For example, with Model.X = 3 and
            // DisplayColumn = 1, Column is 1.
            get => DisplayColumn ?? Model.X;
            set
            {
                if (Column == value) return;

                // While an override is set, writes change only the override. In the example above,
                // setting Column to 2 makes DisplayColumn 2 and leaves Model.X at 3.
                if (DisplayColumn is not null)
                {
                    DisplayColumn = value;
                    return;
                }

                Model.X = value;
                NotifyOfPropertyChange(nameof(Column));
            }
        }

        public int? DisplayRow
        {
            get => _displayRow;
            set
            {
                if (_displayRow == value) return;

                _displayRow = value;
                NotifyOfPropertyChange(nameof(Row));
            }
        }

        public int Row
        {
            // Same rule as Column: the DisplayRow override, if set, hides Model.Y and takes
            // writes.
            get => DisplayRow ?? Model.Y;
            set
            {
                if (Row == value) return;

                if (DisplayRow is not null)
                {
                    DisplayRow = value;
                    return;
                }

                Model.Y = value;
                NotifyOfPropertyChange(nameof(Row));
            }
        }

        public int? DisplayColumnSpan
        {
            get => _displayColumnSpan;
            set
            {
                if (_displayColumnSpan == value) return;

                _displayColumnSpan = value;
                NotifyOfPropertyChange(nameof(ColumnSpan));
            }
        }

        public int ColumnSpan
        {
            // Same override rule as Column, applied to the span.
            get => DisplayColumnSpan ?? Model.ColumnSpan;
            set
            {
                if (ColumnSpan == value) return;

                if (DisplayColumnSpan is not null)
                {
                    DisplayColumnSpan = value;
                    return;
                }

                Model.ColumnSpan = value;
                NotifyOfPropertyChange(nameof(ColumnSpan));
            }
        }

        public int? DisplayRowSpan
        {
            get => _displayRowSpan;
            set
            {
                if (_displayRowSpan == value) return;

                _displayRowSpan = value;
                NotifyOfPropertyChange(nameof(RowSpan));
            }
        }

        public int RowSpan
        {
            // Same override rule as Column, applied to the row span.
            get => DisplayRowSpan ?? Model.RowSpan;
            set
            {
                if (DisplayRowSpan == value) return;

                if (DisplayRowSpan is not null)
                {
                    DisplayRowSpan = value;
                    return;
                }

                Model.RowSpan = value;
                NotifyOfPropertyChange(nameof(RowSpan));
            }
        }

        /// <summary>
        /// Inclusive last index. For example, Column 2 with ColumnSpan 3 gives LastColumn 4.
        /// </summary>
        public int LastColumn => Column + ColumnSpan - 1;
        public int LastRow => Row + RowSpan - 1;

        [DependsOn(nameof(Column), nameof(ColumnSpan), nameof(Row), nameof(RowSpan))]
        public GridEdges GridEdges => GridRowCount is not null && GridColumnCount is not null
            ? new GridEdges
            {
                Left = Column <= 0 ? -1 : 0,
                Top = Row <= 0 ? -1 : 0,
                Right = Column + ColumnSpan >= GridColumnCount ? -1 : 0,
                Bottom = Row + RowSpan >= GridRowCount ? -1 : 0
            }
            : new GridEdges(-1, -1, -1, -1);

        public bool SingleActivation { get => _singleActivation; set => _singleActivation = value; }

        public virtual CellVisibility CellVisibility
        {
            // Content that is not hideable always reads as Visible, whatever the model stores; the
            // setter still writes the model.
            get => !_content.CaptionAndImageContent.IsHideable ? CellVisibility.Visible : Model.Visibility;
            set
            {
                if (Model.Visibility == value) return;

                Model.Visibility = value;
                NotifyOfPropertyChange(nameof(CellVisibility));
            }
        }

        [DependsOn(nameof(CellVisibility), nameof(Content))]
        public virtual bool IsVisible => !HideEmptyCellsEnabled || (CellVisibility != CellVisibility.Hidden && !_content.IsEmpty);

        public int ScanBlock
        {
            get => Model.ScanBlock;
            set
            {
                if (Model.ScanBlock == value) return;

                Model.ScanBlock = value;
                NotifyOfPropertyChange(nameof(ScanBlock));
            }
        }

        public Int32Rect Bounds => new(Column, Row, ColumnSpan, RowSpan);

        /// <summary>
        /// Both ends are inclusive, so a cell at column 2 with span 3 matches x from 2 to 4.
        /// </summary>
        public bool HitTest(int x, int y) => Column <= x && LastColumn >= x && Row <= y && LastRow >= y;


        private void OnGridColumnOrRowCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding or removing grid rows or columns changes GridRowCount or GridColumnCount, and
            // with them which edges the cell touches.
            NotifyOfPropertyChange(nameof(GridEdges));
        }

        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
        public void ResetContent()
        {
            if (Grid is not null)
                Content = CellContentViewModels.CellContentViewModelFactory.Create(null, Grid, new CellContentModel());
        }

        public override string ToString() => $"Cell ({Column},{Row})";

        private void HandleHideEmptyCellsChanged(object? sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(IsVisible));
        }

        protected override void OnDispose()
        {
            // Removes the same handlers the constructor attached, so the grid stops referring to
            // this cell.
            if (Grid is not null)
            {
                Grid.HideEmptyCellsChanged -= HandleHideEmptyCellsChanged;

                Grid.ColumnDefinitions.CollectionChanged -= OnGridColumnOrRowCollectionChanged;
                Grid.RowDefinitions.CollectionChanged -= OnGridColumnOrRowCollectionChanged;
            }

            if (_content is not null)
            {
                _content.PropertyChanged -= HandleContentPropertyChanged;
                _content.Dispose();
            }

            base.OnDispose();
        }

        [DependsOn("CellVisibility")]
        public bool AppearsDisabled => CellVisibility == CellVisibility.Occupied &&
                                       Content.CellType is not CellType.Button and not CellType.Unknown ||
                                       DimCell;
        /// <summary>
        /// True when any command to execute has DimAssignedCell set; null content or a null command
        /// list gives false.
        /// </summary>
        private bool DimCell => _content?.CommandsContent.CommandsForExecute?.Any(x => x.CommandDefinition.DimAssignedCell) == true;
    }
}
