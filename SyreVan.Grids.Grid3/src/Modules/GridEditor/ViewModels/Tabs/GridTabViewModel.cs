/*
 * Provides the Grid ribbon tab of the grid editor, exposing galleries and commands that change the
 * current grid's command list, computer-control mode, alignment, the grid set's computer-control
 * cell size, and the grid background. Each change is built as an edit action: some are passed
 * straight to the editing context's DoAction, and others are given as factories to
 * EditActionCommand together with the editing context. The galleries are created on first access,
 * registered through AddDisposable, and cached in fields. The grid event handlers use those fields
 * to refresh the gallery selections and raise notifications for the derived properties when the
 * grid is replaced or one of its properties changes. GridAlignment supplies the nine alignment
 * choices as cached instances, one per horizontal/vertical pair.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.GridSets;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;
using IWindowManager = SyreVan.Grids.Grid3.Modules.Windows.Framework.Services.IWindowManager;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs
{
    /// <summary>
    /// Reads the grid through ParentViewModel.Grid and the grid set through ParentViewModel.GridSet
    /// or the base GridSet on every access, so each getter and action reflects whichever grid is
    /// current at that moment.
    /// </summary>
    public class GridTabViewModel : TabViewModel
    {
        #region Fields
        /// <summary>
        /// Lazily built commands and galleries. They stay null until their property or getter
        /// method is first used, which is why the event handlers test them for null before
        /// refreshing.
        /// </summary>
        private ICommand _editGridCommandsCommand;
        private GalleryViewModel<bool> _computerControl;
        private GalleryViewModel<GridAlignment> _alignment;
        private GalleryViewModel<double> _cellSizes;
        private GalleryViewModel<Color> _gridBackgroundColors;
        private ICommand _getSetGridSetBackgroundCommand;
        private ICommand _getSetBackgroundImageCommand;
        #endregion Fields

        #region Properties
        public override string Header
        {
            get { return StringTranslator.T("Grid", "Grid Editor"); }
        }

        public override string KeyTipKeys
        {
            get { return StringTranslator.T("G", "Grid Editor KeyTips"); }
        }

        /// <summary>
        /// Raises a change notification on every assignment, even when the value is the same.
        /// </summary>
        private bool _isGridGroupEnabled = true;
        public bool IsGridGroupEnabled
        {
            get { return _isGridGroupEnabled; }
            set
            {
                _isGridGroupEnabled = value;
                NotifyOfPropertyChange(() => IsGridGroupEnabled);
            }
        }

        private bool _isAccessGroupEnabled = true;
        public bool IsAccessGroupEnabled
        {
            get { return _isAccessGroupEnabled; }
            set
            {
                _isAccessGroupEnabled = value;
                NotifyOfPropertyChange(() => IsAccessGroupEnabled);
            }
        }

        private bool _isComputerControlGroupEnabled = true;
        public bool IsComputerControlGroupEnabled
        {
            get { return _isComputerControlGroupEnabled; }
            set
            {
                _isComputerControlGroupEnabled = value;
                NotifyOfPropertyChange(() => IsComputerControlGroupEnabled);
            }
        }

        /// <summary>
        /// Computed on each read and not stored, so bindings see a new value only when
        /// OnGridPropertyChanged or AttachAdditionalGridEventHandlers raises the notification.
        /// </summary>
        public bool HasGridCommands
        {
            get { return ParentViewModel.Grid.Commands.Any(); }
        }
        #endregion Properties

        #region Grid Commands
        public ICommand EditGridCommandsCommand
        {
            // Creates the RelayCommand on first use and returns the same instance afterwards; the
            // async lambda lets the command wait for the editor window before any change is
            // applied.
            get { return _editGridCommandsCommand ?? (_editGridCommandsCommand = new RelayCommand(async () => { await EditGridCommands(); })); }
        }

        /// <summary>
        /// Opens the command editor on a CommandCollection built from the grid's commands, not on
        /// the grid's own property, and records a change only when the editor reports success.
        /// </summary>
        private async System.Threading.Tasks.Task EditGridCommands()
        {
            var commands = new CommandCollection(ParentViewModel.Grid.Commands);

            var editResult = await PopoutCommandsEditorTabViewModel.ShowBrowserWindowViewModel(
                w => { return new CommandEditingContext(ParentViewModel, commands, CommandListOwners.Grid, w); },
                ParentViewModel.CommandBrowserState,
                ParentViewModel.Parent);

            // A false result from the editor window leaves the grid's commands as they were, and
            // no action is recorded.
            if (!editResult)
                return;

            // The getter and setter give the action access to the grid's Commands property, and
            // newValue wraps the edited collection in a further CommandCollection. The grid's name
            // is passed as the object path.
            ParentViewModel.EditingContext.DoAction(new ChangeSettingAction<CommandCollection>(
                getter: () => ParentViewModel.Grid.Commands,
                setter: value => ParentViewModel.Grid.Commands = value,
                newValue: new CommandCollection(commands),
                objectPath: new[] { ParentViewModel.Grid.Name }));
        }
        #endregion Grid Commands

        #region Computer Control Properties
        /// <summary>
        /// Refreshed through the IsComputerControl branch of OnGridPropertyChanged and in
        /// AttachAdditionalGridEventHandlers.
        /// </summary>
        public bool IsComputerControl
        {
            get { return ParentViewModel.Grid.IsComputerControl; }
        }

        public GalleryViewModel<bool> ComputerControl
        {
            get
            {
                // Offers two items, both always executable. "Normal grid" sets IsComputerControl
                // to false through a ChangeSettingAction, while "Computer Control grid" does not
                // set the flag itself but runs a CreateSpecialCellAction for a ComputerControl
                // cell. The selected value is read from the grid's IsComputerControl.
                return _computerControl ??
                       (_computerControl = AddDisposable(new GalleryViewModel<bool>(
                           new[]
                               {
                                   new GalleryItemViewModel<bool>(
                                       false, StringTranslator.T("Normal grid", "Grid Editor"),
                                       new EditActionCommand(
                                           EditingContext,
                                           () => new ChangeSettingAction<bool>(
                                               getter: () => ParentViewModel.Grid.IsComputerControl,
                                               setter: v => ParentViewModel.Grid.IsComputerControl = v,
                                               newValue: false,
                                               objectPath: new[] { ParentViewModel.Grid.Name }),
                                           () => true)),

                                   new GalleryItemViewModel<bool>(
                                       true, StringTranslator.T("Computer Control grid", "Grid Editor"),
                                       new EditActionCommand(
                                           EditingContext,
                                           () => new CreateSpecialCellAction(
                                               null,
                                               CellType.ComputerControl,
                                               "ComputerControl",
                                               null,
                                               CommandCategories.ComputerControl,
                                               Enumerable.Empty<CommandDefinition>()),
                                           () => true))
                               },
                           () => ParentViewModel.Grid.IsComputerControl)));
            }
        }

        public GalleryViewModel<GridAlignment> Alignment
        {
            get
            {
                // Builds one item per GridAlignment from CreateAll, labelled by its ToString and
                // shown with its HeaderImage. Choosing an item wraps both setting changes in one
                // GridEditActionGroup so they are applied together. The selection is given by
                // GridAlignment.Create, which returns the cached instance that CreateAll also
                // yields for that pair rather than a new object.
                return _alignment ?? (_alignment = AddDisposable(new GalleryViewModel<GridAlignment>(
                    GridAlignment.CreateAll().Select(
                        x => new GalleryItemViewModel<GridAlignment>(
                            x,
                            x.ToString(),
                            new EditActionCommand(
                                EditingContext,
                                () => new GridEditActionGroup(new GridEditAction[] {
                                    new ChangeSettingAction<VerticalAlignment>(
                                        getter: () => ParentViewModel.Grid.VerticalAlignment,
                                        setter: v => ParentViewModel.Grid.VerticalAlignment = v,
                                        newValue: x.VerticalAlignment,
                                        objectPath: new[] { ParentViewModel.Grid.Name }),
                                    new ChangeSettingAction<HorizontalAlignment>(
                                        getter: () => ParentViewModel.Grid.HorizontalAlignment,
                                        setter: v => ParentViewModel.Grid.HorizontalAlignment = v,
                                        newValue: x.HorizontalAlignment,
                                        objectPath: new[] { ParentViewModel.Grid.Name }) }),
                                () => true),
                            x.HeaderImage)),
                        () => new[] { GridAlignment.Create(
                            ParentViewModel.Grid.HorizontalAlignment,
                            ParentViewModel.Grid.VerticalAlignment) })));
            }
        }

        /// <summary>
        /// Reports the stored horizontal alignment only for computer-control grids; any other grid
        /// reports Center. For example, a normal grid stored as Right and Top reads as Center here.
        /// </summary>
        public HorizontalAlignment GridHorizontalAlignment
        {
            get
            {
                if (ParentViewModel.Grid.IsComputerControl)
                {
                    return ParentViewModel.Grid.HorizontalAlignment;
                }
                else
                {
                    return HorizontalAlignment.Center;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as GridHorizontalAlignment: the stored value applies only to
        /// computer-control grids, and every other grid reads as Center.
        /// </summary>
        public VerticalAlignment GridVerticalAlignment
        {
            get
            {
                if (ParentViewModel.Grid.IsComputerControl)
                {
                    return ParentViewModel.Grid.VerticalAlignment;
                }
                else
                {
                    return VerticalAlignment.Center;
                }
            }
        }

        public GalleryViewModel<double> CellSizes
        {
            get
            {
                // Each size from ComputerControlCellSizeHelper.All is labelled by multiplying it
                // by 100 and casting to int, which truncates rather than rounds; for example, 0.75
                // becomes "75%". The setting belongs to the grid set's AppearanceSettings, not to
                // the grid, and no object path is passed.
                return _cellSizes ?? (_cellSizes = AddDisposable(
                    new GalleryViewModel<double>(
                        SyreVan.Grids.Storage.Grid3.GridSetSettings.ComputerControlCellSizeHelper.All.Select(
                            value => new GalleryItemViewModel<double>(
                                value,
                                ((int)(value * 100)).ToString() + "%",
                                new EditActionCommand(
                                    EditingContext,
                                    () => new ChangeSettingAction<double>(
                                        getter: () => ParentViewModel.GridSet.AppearanceSettings.ComputerControlCellSize,
                                        setter: size => ParentViewModel.GridSet.AppearanceSettings.ComputerControlCellSize = size,
                                        newValue: value),
                                    () => true))),
                        () => ParentViewModel.GridSet.AppearanceSettings.ComputerControlCellSize)));
            }
        }
        #endregion Computer Control Properties

        #region Grid Background Properties
        public GalleryViewModel<Color> GridBackgroundColors
        {
            get
            {
                // Maps a Transparent choice to the picture-browser command and any other colour to
                // a solid-colour command. The current selection comes from GetGridBackgroundColor,
                // and the shared apply-to-all command is passed in as the gallery's extra action.
                return _gridBackgroundColors ?? (_gridBackgroundColors = AddDisposable(GalleryFactory.CreateColorGallery(
                    value => value != Colors.Transparent ? GetSetBackgroundColorCommand(value) : GetSetBackgroundImageCommand(),
                    () => new[] { GetGridBackgroundColor() },
                    Window,
                    StringTranslator.T("Picture", "Grid Editor"),
                    ServiceContainer.GlobalInstance.GetService<IIconLoader>().LoadIcon(IconName.ImageSearch),
                    StringTranslator.T("Apply to all grids", "Grid Editor"),
                    GetSetGridSetBackgroundCommand())));
            }
        }

        /// <summary>
        /// Returns Transparent for any background that is not a SolidColorGridBackground, including
        /// an image background or a null one, so such grids line up with the Transparent mapping
        /// used in GridBackgroundColors.
        /// </summary>
        private Color GetGridBackgroundColor()
        {
            var solidColorBackground = ParentViewModel.Grid.Background as SolidColorGridBackground;
            if (solidColorBackground != null)
            {
                return solidColorBackground.Color;
            }
            return Colors.Transparent;
        }

        /// <summary>
        /// Builds a new command for each colour on every call instead of caching it, since the
        /// colour is captured in the action factory.
        /// </summary>
        private ICommand GetSetBackgroundColorCommand(Color value)
        {
            return new EditActionCommand(
                EditingContext,
                () => new ChangeGridBackgroundAction(
                    ParentViewModel.Grid,
                    new SolidColorGridBackground(value)),
                () => true);
        }

        /// <summary>
        /// Asks for OK or Cancel before copying the current grid's background to the grid set. Only
        /// OK continues; Cancel or any other result leaves every grid unchanged.
        /// </summary>
        private ICommand GetSetGridSetBackgroundCommand()
        {
            return _getSetGridSetBackgroundCommand ?? (_getSetGridSetBackgroundCommand = new DelegateCommand(async () =>
            {
                var result = await MessageBoxUtility.ShowAsync(StringTranslator.T("This will copy the current grid background to all grids in this grid set. Do you wish to continue?", "Grid Editor"), null, PlatformMessageBoxButton.OKCancel, PlatformMessageBoxResult.None, null);
                if (result == PlatformMessageBoxResult.OK)
                {
                    // Uses the base GridSet property for the target and passes the current grid's
                    // Background object as the value to copy.
                    var action = new ChangeGridSetBackgroundAction(GridSet, ParentViewModel.Grid.Background);                    
                    EditingContext.DoAction(action);
                }
            }));
        }

        /// <summary>
        /// Opens the picture browser owned by this tab's window and applies the chosen picture as
        /// the grid background.
        /// </summary>
        private ICommand GetSetBackgroundImageCommand()
        {
            return _getSetBackgroundImageCommand ?? (_getSetBackgroundImageCommand = new DelegateCommand(async () =>
            {
                var symbol = await ServiceContainer.GlobalInstance.GetService<IWindowManager>()
                    .ShowPictureBrowser(windowOwner:Window) as DataSymbol;
                // The cast gives null when the browser returns nothing or a non-DataSymbol result;
                // in either case no action runs.
                if (symbol != null)
                {
                    // Passes the GetStream method itself as a delegate rather than a stream, so
                    // the stream is obtained only when the background calls it.
                    EditingContext.DoAction(new ChangeGridBackgroundAction(ParentViewModel.Grid, new ImageGridBackground(symbol.GetStream)));
                }
            }));           
        }
        #endregion Grid Background Properties

        #region Constructor
        /// <summary>
        /// Does no work of its own, since every gallery and command is created lazily by its
        /// property or getter method.
        /// </summary>
        public GridTabViewModel(GridEditorViewModelBase parentViewModel, GridEditingContext editingContext) :
            base(parentViewModel, editingContext)
        {
        }
        #endregion Constructor

        #region Grid Event Handlers
        /// <summary>
        /// Runs when a new grid is attached. It refreshes only the galleries that already exist,
        /// because reading the properties here would create them, and then raises notifications for
        /// every derived property because they all depend on the grid that was replaced.
        /// </summary>
        protected override void AttachAdditionalGridEventHandlers(GridViewModel newGrid)
        {
            if (_gridBackgroundColors != null) _gridBackgroundColors.InvalidateSelectedItem();
            if (_computerControl != null) _computerControl.InvalidateSelectedItem();
            if (_alignment != null) _alignment.InvalidateSelectedItem();

            NotifyOfPropertyChange(() => GridHorizontalAlignment);
            NotifyOfPropertyChange(() => GridVerticalAlignment);
            NotifyOfPropertyChange(() => IsComputerControl);
            NotifyOfPropertyChange(() => HasGridCommands);
        }
        /// <summary>
        /// Maps grid property names to the notifications and gallery refreshes that depend on them;
        /// any other property name is ignored.
        /// </summary>
        protected override void OnGridPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Commands")
            {
                NotifyOfPropertyChange(() => HasGridCommands);
            }

            if (e.PropertyName == "IsComputerControl")
            {
                NotifyOfPropertyChange(() => IsComputerControl);
                NotifyOfPropertyChange(() => GridHorizontalAlignment);
                NotifyOfPropertyChange(() => GridVerticalAlignment);
                // The field check comes first, so the property getter here returns the existing
                // gallery rather than building a new one.
                if (_computerControl != null) ComputerControl.InvalidateSelectedItem();
            }

            // A change to either axis refreshes the combined alignment gallery, and the reported
            // alignments are notified as well because they echo these values for computer-control
            // grids.
            if (e.PropertyName == "HorizontalAlignment" ||
                e.PropertyName == "VerticalAlignment")
            {
                if (_alignment != null) Alignment.InvalidateSelectedItem();

                NotifyOfPropertyChange(() => GridHorizontalAlignment);
                NotifyOfPropertyChange(() => GridVerticalAlignment);
            }
        }
        #endregion Grid Event Handlers
    }

    /// <summary>
    /// Pairs a horizontal and a vertical alignment with an icon. The private constructor means
    /// instances come only from Create, which returns one shared instance per pair.
    /// </summary>
    public class GridAlignment
    {
        public HorizontalAlignment HorizontalAlignment { get; }
        public VerticalAlignment VerticalAlignment { get; }
        public object HeaderImage { get; }

        /// <summary>
        /// Static cache shared by every caller. Create adds to it only after a lookup misses, so
        /// each pair appears at most once and SingleOrDefault never sees a duplicate.
        /// </summary>
        private static List<GridAlignment> _values = new List<GridAlignment>();
        private GridAlignment(
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment)
        {
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;

            // Loads the icon once when the instance is built, which requires
            // IGridEditorResourceLoader to be registered with ServiceContainer.GlobalInstance
            // before the first call to Create.
            HeaderImage = ServiceContainer.GlobalInstance.GetService<IGridEditorResourceLoader>()
                .LoadAlignmentIcon(VerticalAlignment, HorizontalAlignment);
        }

        public static GridAlignment Create(
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment)
        {
            // Looks up the cached instance whose two alignments both match; a miss leaves result
            // null and falls through to construction.
            var result = _values.SingleOrDefault(x =>
                x.HorizontalAlignment == horizontalAlignment &&
                x.VerticalAlignment == verticalAlignment);

            if (result == null)
            {
                result = new GridAlignment(horizontalAlignment, verticalAlignment);
                _values.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Centre with centre gives the single label "Centre". Any other pair gives the translated
        /// vertical name, a space, then the translated horizontal name; for example, Left with Top
        /// becomes "Top Left".
        /// </summary>
        public override string ToString()
        {
            if (HorizontalAlignment == HorizontalAlignment.Center &&
                VerticalAlignment == VerticalAlignment.Center)
            {
                return StringTranslator.T("Centre", "Grid Editor");
            }
            else
            {
                return
                    EnumTranslator.GetTranslation(VerticalAlignment) +
                    " " +
                    EnumTranslator.GetTranslation(HorizontalAlignment);
            }
        }

        /// <summary>
        /// Iterator that yields the nine pairs row by row from top-left to bottom-right. Each
        /// enumeration calls Create again, so repeated enumerations return the same cached
        /// instances.
        /// </summary>
        public static IEnumerable<GridAlignment> CreateAll()
        {
            yield return Create(HorizontalAlignment.Left, VerticalAlignment.Top);
            yield return Create(HorizontalAlignment.Center, VerticalAlignment.Top);
            yield return Create(HorizontalAlignment.Right, VerticalAlignment.Top);
            yield return Create(HorizontalAlignment.Left, VerticalAlignment.Center);
            yield return Create(HorizontalAlignment.Center, VerticalAlignment.Center);
            yield return Create(HorizontalAlignment.Right, VerticalAlignment.Center);
            yield return Create(HorizontalAlignment.Left, VerticalAlignment.Bottom);
            yield return Create(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            yield return Create(HorizontalAlignment.Right, VerticalAlignment.Bottom);
        }
    }
}
