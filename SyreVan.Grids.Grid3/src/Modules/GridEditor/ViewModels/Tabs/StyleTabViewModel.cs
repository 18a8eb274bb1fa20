/*
 * Provides the Style tab of the grid editor. Its galleries and commands restyle the selected
 * cells, create, rename and replace grid-set styles, redefine a style, and switch the grid set's
 * theme. Each gallery is built on first read and registered with AddDisposable. A gallery reads
 * its shown value from ParentViewModel.SelectedEditableStyleCells, and picking a value runs an
 * edit action through EditingContext for every editable cell. Selection changes refresh the
 * toggles and any gallery already built. Appearance changes drop the font-family gallery so that
 * it is rebuilt with the current theme. The constructor subscribes to GridSetAppearanceChanged,
 * and OnDispose unsubscribes.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Style.ViewModels;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Services;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Windows.Input;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs
{
    public class StyleTabViewModel : TabViewModel
    {
        /// <summary>
        /// Backing fields for the lazily built galleries and commands. Each stays null until its
        /// property is first read, so the null checks in OnSelectedCellsChanged and
        /// OnGridSetAppearanceChanged skip galleries that were never shown.
        /// </summary>
        private GalleryViewModel<CellBackgroundShape> _cellShapes;
        private GalleryViewModel<Common.Color> _backgroundColors;
        private GalleryViewModel<Common.Color> _borderColors;
        private GalleryViewModel<Common.Color> _tileColors;
        private GalleryViewModel<string> _fontFamilies;
        private GalleryViewModel<string> _allFontFamilies;
        private GalleryViewModel<double> _fontSizes;
        private GalleryViewModel<Common.Color> _fontColors;
        /// <summary>
        /// Cache for SelectedGridSetStyle. The getter overwrites it from the selection whenever
        /// editable cells are selected. Otherwise it keeps the value last stored by the setter or
        /// by the new-style callbacks in RenameStyle and NewStyleCommand.
        /// </summary>
        private GridSetStyleViewModel _selectedGridSetStyle;
        private ICommand _changeCellGridSetStyleCommand;
        private ICommand _redefineStyleCommand;
        private ICommand _renameStyleCommand;
        private ICommand _deleteStyleCommand;
        private ICommand _clearCellStyleOverridesCommand;
        private ICommand _newStyleCommand;
        private EnumGalleryViewModel<Theme> _themes;

        public override string Header
        {
            get { return T("Style", "Grid Editor"); }
        }

        public override string KeyTipKeys
        {
            get { return T("S", "Grid Editor KeyTips"); }
        }

        /// <summary>
        /// Reads all SelectedCells, not only the editable ones. It returns false as soon as any of
        /// them has a forced background shape. The DependsOn attribute ties it to
        /// SelectedGridSetStyle, which OnSelectedCellsChanged notifies on every selection change.
        /// </summary>
        [DependsOn(nameof(SelectedGridSetStyle))]
        public bool ChangeCellShapeEnabled
        {
            get { return !ParentViewModel.SelectedCells.Any(s => s.Content.StyleContent.IsBackgroundShapeForced); }
        }

        /// <summary>
        /// Returns true only when every editable selected cell overrides the property and all of
        /// them share one value. Example: two cells overriding with red and red give one distinct
        /// value, so true. Red and blue give a count of 2, so false. With no editable cells, All is
        /// true but the distinct count is 0, so the result is false.
        /// </summary>
        private bool GetStyleToggle<T>(Func<CellStyleContentViewModel, bool> styleOverrideGetter, Func<CellStyleContentViewModel, T> styleGetter)
        {
            return ParentViewModel.SelectedEditableStyleCells.All(styleOverrideGetter)
                && ParentViewModel.SelectedEditableStyleCells.Select(styleGetter).Distinct().Count() == 1;
        }

        public bool ChangeCellShapeToggle
        {
            get { return GetStyleToggle(s => s.IsCellBackgroundShapeOverride, s => s.CellBackgroundShape); }
        }

        public GalleryViewModel<CellBackgroundShape> CellShapes
        {
            // Built once and handed to AddDisposable, so the gallery is disposed along with this
            // tab.
            get { return _cellShapes ?? (_cellShapes = AddDisposable(CreateCellShapes())); }
        }

        public bool ChangeCellBackgroundColorToggle
        {
            get { return GetStyleToggle(s => s.IsBackgroundColorOverride, s => s.BackgroundColor); }
        }

        public GalleryViewModel<Common.Color> BackgroundColors
        {
            get
            {
                // The first lambda turns a picked colour into a command that changes every
                // editable cell's background. The second lambda supplies the cells' current
                // colours so the gallery can mark its selected item.
                return _backgroundColors ?? (_backgroundColors =
                    AddDisposable(GalleryFactory.CreateColorGallery(
                        value => CreateStyleEditActionCommand(c => new ChangeCellBackgroundColorAction(c, value)),
                        () => ParentViewModel.SelectedEditableStyleCells.Select(c => c.BackgroundColor),
                        Window,
                        noneCaption: T("None", "Grid Editor"))));
            }
        }

        public bool ChangeCellBorderColorToggle
        {
            get { return GetStyleToggle(s => s.IsBorderColorOverride, s => s.BorderColor); }
        }

        public GalleryViewModel<Common.Color> BorderColors
        {
            get
            {
                return _borderColors ?? (_borderColors =
                    AddDisposable(GalleryFactory.CreateColorGallery(
                        value => CreateStyleEditActionCommand(c => new CellStyleBorderColorEditAction(c, value)),
                        () => ParentViewModel.SelectedEditableStyleCells.Select(c => c.BorderColor),
                        Window,
                        noneCaption: T("None", "Grid Editor"))));
            }
        }

        public bool ChangeCellTileColorToggle
        {
            get { return GetStyleToggle(s => s.IsTileColorOverride, s => s.TileColor); }
        }

        public GalleryViewModel<Common.Color> TileColors
        {
            get
            {
                return _tileColors ?? (_tileColors =
                    AddDisposable(GalleryFactory.CreateColorGallery(
                        value => CreateStyleEditActionCommand(c => new ChangeCellTileColorAction(c, value)),
                        () => ParentViewModel.SelectedEditableStyleCells.Select(c => c.TileColor),
                        Window,
                        noneCaption: T("None", "Grid Editor"))));
            }
        }

        public bool ChangeCellFontFamilyToggle
        {
            get { return GetStyleToggle(s => s.IsFontFamilyOverride, s => s.FontFamily); }
        }

        public GalleryViewModel<string> FontFamilies
        {
            get
            {
                // The theme is read only when this gallery is built. OnGridSetAppearanceChanged
                // therefore nulls the field, and the next read builds a new gallery for the
                // current theme.
                return _fontFamilies ?? (_fontFamilies =
                    AddDisposable(GalleryFactory.CreateFontFamilyGallery(
                        value => CreateStyleEditActionCommand(c => new CellStyleFontFamilyEditAction(c, value)),
                        () => ParentViewModel.SelectedEditableStyleCells.Select(c => c.FontFamily),
                        ParentViewModel.GridSet.AppearanceSettings.Theme,
                        ParentViewModel.Parent)));
            }
        }

        public GalleryViewModel<string> AllFontFamilies
        {
            get
            {
                // Applies the same font-family edit action as FontFamilies, but it is built
                // without a theme and is not reset when the appearance changes.
                return _allFontFamilies ?? (_allFontFamilies =
                    AddDisposable(GalleryFactory.CreateAllFontFamiliesGallery(
                        value => CreateStyleEditActionCommand(c => new CellStyleFontFamilyEditAction(c, value)),
                        () => ParentViewModel.SelectedEditableStyleCells.Select(c => c.FontFamily))));
            }
        }

        public bool ChangeCellFontSizeToggle
        {
            get { return GetStyleToggle(s => s.IsFontSizeOverride, s => s.FontSize); }
        }

        public GalleryViewModel<double> FontSizes
        {
            get { return _fontSizes ?? (_fontSizes = AddDisposable(CreateFontSizes())); }
        }

        public bool ChangeCellFontColorToggle
        {
            get { return GetStyleToggle(s => s.IsFontColorOverride, s => s.FontColor); }
        }

        public GalleryViewModel<Common.Color> FontColors
        {
            get
            {
                // Unlike the other colour galleries, this one passes no noneCaption.
                return _fontColors ?? (_fontColors =
                    AddDisposable(GalleryFactory.CreateColorGallery(
                        value => CreateStyleEditActionCommand(c => new ChangeCellFontColorAction(c, value)),
                        () => ParentViewModel.SelectedEditableStyleCells.Select(c => c.FontColor),
                        Window)));
            }
        }

        /// <summary>
        /// Wraps a per-cell action factory into one grouped edit action. The selection is
        /// enumerated inside the lambda given to EditActionCommand rather than here. A gallery that
        /// caches this command therefore acts on whatever cells are selected when the command
        /// builds its group.
        /// </summary>
        private EditActionCommand CreateStyleEditActionCommand(Func<CellStyleContentViewModel, GridEditAction> createEditAction)
        {
            return new EditActionCommand(EditingContext,
                () => new GridEditActionGroup(ParentViewModel.SelectedEditableStyleCells.Select(c => createEditAction(c))));
        }

        public GridSetStyleViewModelCollection GridSetStyles
        {
            get { return ParentViewModel.GridSetStyleCollection; }
        }

        /// <summary>
        /// A view over GridSetStyles sorted by SortId. It is created once in the constructor.
        /// </summary>
        public IBindingCollectionView<GridSetStyleViewModel> SortedGridSetStyles { get; }

        public GridSetStyleViewModel SelectedGridSetStyle
        {
            get
            {
                // Materialised so that the selection is enumerated once for both the Any test and
                // the Select below.
                var editableCells = ParentViewModel.SelectedEditableStyleCells.ToList();
                if (editableCells.Any())
                {
                    // If all editable cells are based on the same style, that style is the result;
                    // mixed bases give null. Example: cells based on A, A and B give two distinct
                    // styles, so null.
                    _selectedGridSetStyle = editableCells
                        .Select(x => x.BasedOnCellStyle)
                        .Distinct()
                        .Count() == 1 ? editableCells.First().BasedOnCellStyle : null;
                }

                // With no editable cells selected, the last cached style is returned unchanged.
                return _selectedGridSetStyle;
            }
            set
            {
                // Reference comparison, so re-selecting the current style does not re-run the
                // command.
                if (_selectedGridSetStyle == value) return;

                // The style is applied only when editable cells are selected and the value is not
                // null. Setting null just clears the cache. After the command runs, the getter
                // recomputes the value from the cells anyway.
                if (ParentViewModel.SelectedEditableStyleCells.Any() && value != null)
                {
                    ChangeCellGridSetStyleCommand.Execute(value);
                }

                _selectedGridSetStyle = value;
                NotifyOfPropertyChange(nameof(SelectedGridSetStyle));
            }
        }

        public ICommand ChangeCellGridSetStyleCommand
        {
            get { return _changeCellGridSetStyleCommand ?? (_changeCellGridSetStyleCommand = CreateChangeCellGridSetStyleCommand()); }
        }

        public ICommand RedefineStyleCommmand
        {
            get { return _redefineStyleCommand ?? (_redefineStyleCommand = CreateRedefineStyleCommand()); }
        }

        private async Task<RenameStyleResult> ShowStyleNameBrowser(GridSetStyleViewModel gridSetStyleViewModel, bool isRename)
        {
            // Falls back to the style keyed "Default" when no style is passed. The method returns
            // null if that style is missing too.
            var styleToShow = gridSetStyleViewModel ??
                (GridSetStyles.SingleOrDefault(g => g.Key == "Default"));
            if (styleToShow == null) return null;

            // The browser view model is disposed only after the awaited window has closed and its
            // DialogResult has been read.
            using (var viewModel = RenameStyleTabViewModel.CreateBrowserWindowViewModel(
                new RenameStyleResult(styleToShow), ParentViewModel, isRename))
            {
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>()
                    .ShowSingleTabBrowserWindowAsync(viewModel, ParentViewModel.Parent);
                return (RenameStyleResult)viewModel.DialogResult;
            }
        }

        public ICommand RenameStyleCommand
        {
            get
            {
                // CanExecute requires a selected style. WithNotifier re-evaluates it when
                // SelectedGridSetStyle is notified and registers the notifier with AddDisposable.
                return _renameStyleCommand ??
                    (_renameStyleCommand =
                        new DelegateCommand(async () => await RenameStyle(SelectedGridSetStyle),
                            () => SelectedGridSetStyle != null).WithNotifier(this, d => AddDisposable(d),
                            x => x.SelectedGridSetStyle));
            }
        }

        public async Task RenameStyle(GridSetStyleViewModel gridSetStyleViewModel)
        {
            // Captured before the dialog, so the callback below knows whether the renamed style
            // was the selected one and should be replaced in the selection by its copy.
            var isSelected = gridSetStyleViewModel == SelectedGridSetStyle;

            var result = await ShowStyleNameBrowser(gridSetStyleViewModel, true);
            // Does nothing when the dialog was cancelled or the name is unchanged.
            if (result != null && result.Caption != result.NewName)
            {
                new EditActionCommand(ParentViewModel.EditingContext, () =>
                {
                    // A style that is not built in is renamed in place. The ChangeSettingAction
                    // sets DisplayName and marks the stored style list dirty so the change is
                    // saved.
                    if (!result.Model.IsBuiltInStyle)
                    {
                        return new ChangeSettingAction<string>(
                            () => result.Model.DisplayName,
                            n =>
                            {
                                result.Model.DisplayName = n;
                                ParentViewModel.GridSet.StorageGridSet.CellStyles.Styles.IsDirty = true;
                            }
                            , result.NewName);
                    }

                    // A built-in style is not renamed. Instead, a copy carrying the new name is
                    // added and then replaces the built-in style, in two actions grouped into one
                    // edit.
                    var editAction = new GridEditActionGroup();

                    // Create a copy of the style (so that it can be 
                    // assigned to the cells)
                    var newStorageStyle = new GridSetStyle
                        {
                            Name = result.NewName,
                            BackColour = result.Model.BackgroundColor,
                            BackgroundShape = result.Model.CellBackgroundShape,
                            BorderColour = result.Model.BorderColor,
                            FontColour = result.Model.FontColor,
                            FontName = result.Model.FontFamily,
                            FontSize = result.Model.FontSize,
                            TileColour = result.Model.TileColor,
                        };

                    GridSetStyleViewModel newStyle = null;
                    // Empty cell lists, so adding the copy assigns it to no cells itself; moving
                    // cells onto it is left to the replace action. The callback records the
                    // created view model and, if the renamed style was selected, selects the copy.
                    editAction.Add(new NewGridSetStyleEditAction(result.Model.Key, newStorageStyle, 
                        new List<CellStyleContentViewModel>(),
                        s =>
                        {
                                newStyle = s;
                                if (isSelected)
                                {
                                    _selectedGridSetStyle = s;
                                    NotifyOfPropertyChange(nameof(SelectedGridSetStyle));
                                }
                        },
                        new List<EditableCellViewModel>()));

                    // newStyle is still null here. The lambda defers the read until the replace
                    // action needs it, which must come after the add action above has run its
                    // callback.
                    editAction.Add(new ReplaceGridSetStyleEditAction(result.Model, () => newStyle));

                    return editAction;
                }).Execute(null);
            }
            // Runs even when the dialog was cancelled or nothing changed.
            GridSetStyles.Reorder();
        }

        public ICommand DeleteStyleCommand
        {
            get
            {
                return _deleteStyleCommand ??
                    (_deleteStyleCommand =
                        new DelegateCommand(async () => await DeleteStyle(SelectedGridSetStyle),
                            () => SelectedGridSetStyle != null).WithNotifier(this, d => AddDisposable(d),
                            x => x.SelectedGridSetStyle));
            }
        }

        public async Task DeleteStyle(GridSetStyleViewModel gridSetStyleViewModel)
        {
            // Opens a browser listing styles to take the place of this one, given the grid set and
            // the current cell selection.
            using (var viewModel = ReplaceStyleTabViewModel.CreateBrowserWindowViewModel(
                gridSetStyleViewModel, ParentViewModel.GridSet, ParentViewModel.SelectedCells))
            {
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>()
                    .ShowSingleTabBrowserWindowAsync(viewModel, ParentViewModel.Parent);
                var result = (SearchResultViewModel<GridSetStyleViewModel>)viewModel.DialogResult;

                // A null result means nothing was picked, and no edit is made. Otherwise every use
                // of the style is handed to ReplaceGridSetStyleEditAction with the picked style.
                if (result != null)
                {
                    new EditActionCommand(ParentViewModel.EditingContext,
                        () => new ReplaceGridSetStyleEditAction(gridSetStyleViewModel, () => result.Model)).Execute(null);
                }
            }
        }

        public ICommand ClearCellStyleOverridesCommand
        {
            get
            {
                // Builds one ClearCellStyleOverridesAction per editable selected cell. The command
                // is enabled only while at least one of them has overrides. Its enabled state is
                // refreshed when ParentViewModel notifies SelectedCells.
                return _clearCellStyleOverridesCommand ?? (_clearCellStyleOverridesCommand =
                    new EditActionCommand(EditingContext, () =>
                        new GridEditActionGroup(ParentViewModel.SelectedEditableStyleCells
                            .Select(x => new ClearCellStyleOverridesAction(x))),
                    () => ParentViewModel.SelectedEditableStyleCells
                            .Any(x => x.HasOverrides)).WithNotifier(ParentViewModel, d => AddDisposable(d),
                            x => x.SelectedCells));
            }
        }

        public ICommand NewStyleCommand
        {
            get
            {
                return _newStyleCommand ??
                    (_newStyleCommand = new RelayCommand(async () =>
                    {
                        // The dialog starts from the selected style, or from "Default" when none
                        // is selected. The copy below then takes its colours, shape and font from
                        // whichever style the dialog returns.
                        var result = await ShowStyleNameBrowser(SelectedGridSetStyle, false);
                        if (result != null)
                        {
                            // Create a copy of the style (so that it can be 
                            // assigned to the cells)
                            var storageStyle = new GridSetStyle
                            {
                                Name = result.NewName,
                                BackColour = result.Model.BackgroundColor,
                                BackgroundShape = result.Model.CellBackgroundShape,
                                BorderColour = result.Model.BorderColor,
                                FontColour = result.Model.FontColor,
                                FontName = result.Model.FontFamily,
                                FontSize = result.Model.FontSize,
                                TileColour = result.Model.TileColor,
                            };

                            // The field was refreshed by the SelectedGridSetStyle read before the
                            // dialog, and a null key is passed when no style was selected. The
                            // cell lists are snapshots taken after the dialog closes. The callback
                            // makes the new style the selected one.
                            EditingContext.DoAction(new NewGridSetStyleEditAction(_selectedGridSetStyle?.Key, storageStyle, 
                                ParentViewModel.SelectedEditableStyleCells.ToList(),
                                s =>
                                {
                                    _selectedGridSetStyle = s;
                                    NotifyOfPropertyChange(nameof(SelectedGridSetStyle));
                                },
                                ParentViewModel.SelectedCells.ToList()));

                            GridSetStyles.Reorder();
                        }
                    }));
            }
        }

        public EnumGalleryViewModel<Theme> Themes
        {
            get { return _themes ?? (_themes = AddDisposable(CreateThemes())); }
        }

        /// <summary>
        /// ParentViewModel is used here, so the base constructor must already have stored it.
        /// </summary>
        public StyleTabViewModel(GridEditorViewModelBase parentViewModel, GridEditingContext editingContext)
            : base(parentViewModel, editingContext)
        {
            ParentViewModel.GridSetAppearanceChanged += OnGridSetAppearanceChanged;

            SortedGridSetStyles = ServiceContainer.GlobalInstance.GetService<IBindingCollectionViewFactory>()
                .Create<GridSetStyleViewModelCollection, GridSetStyleViewModel>(GridSetStyles);
            SortedGridSetStyles.AddSortDescription(x => x.SortId);
        }

        private void OnGridSetAppearanceChanged(object sender, EventArgs e)
        {
            // The theme gallery is kept but must re-read the current theme to show its selection.
            if (_themes != null) _themes.InvalidateSelectedItem();
            _fontFamilies = null;
            NotifyOfPropertyChange(nameof(FontFamilies));
        }

        protected override void OnSelectedCellsChanged(object sender, EventArgs e)
        {
            // ChangeCellShapeEnabled is refreshed through its DependsOn link to this property.
            NotifyOfPropertyChange(nameof(SelectedGridSetStyle));

            // Each toggle is notified and its gallery, if already built, re-reads its selected
            // item from the new selection. Galleries never read are left unbuilt.
            NotifyOfPropertyChange(nameof(ChangeCellBackgroundColorToggle));
            if (_backgroundColors != null) _backgroundColors.InvalidateSelectedItem();

            NotifyOfPropertyChange(nameof(ChangeCellBorderColorToggle));
            if (_borderColors != null) _borderColors.InvalidateSelectedItem();

            NotifyOfPropertyChange(nameof(ChangeCellTileColorToggle));
            if (_tileColors != null) _tileColors.InvalidateSelectedItem();

            NotifyOfPropertyChange(nameof(ChangeCellShapeToggle));
            if (_cellShapes != null) _cellShapes.InvalidateSelectedItem();

            NotifyOfPropertyChange(nameof(ChangeCellFontFamilyToggle));
            if (_fontFamilies != null) _fontFamilies.InvalidateSelectedItem();

            NotifyOfPropertyChange(nameof(ChangeCellFontSizeToggle));
            if (_fontSizes != null) _fontSizes.InvalidateSelectedItem();

            NotifyOfPropertyChange(nameof(ChangeCellFontColorToggle));
            if (_fontColors != null) _fontColors.InvalidateSelectedItem();
        }

        protected override void OnDispose()
        {
            // Unsubscribed before base disposal so that ParentViewModel no longer holds a
            // reference to this tab.
            ParentViewModel.GridSetAppearanceChanged -= OnGridSetAppearanceChanged;
            base.OnDispose();
        }

        private GalleryViewModel<CellBackgroundShape> CreateCellShapes()
        {
            return GalleryFactory.CreateCellShapeGallery(
                value => CreateStyleEditActionCommand(c => new CellStyleCellBackgroundShapeEditAction(c, value)),
                () => ParentViewModel.SelectedEditableStyleCells.Select(c => c.CellBackgroundShape));
        }

        private GalleryViewModel<double> CreateFontSizes()
        {
            return GalleryFactory.CreateFontSizeGallery(
                value => CreateStyleEditActionCommand(c => new CellStyleFontSizeEditAction(c, value)),
                () => ParentViewModel.SelectedEditableStyleCells.Select(c => c.FontSize));
        }

        private EnumGalleryViewModel<Theme> CreateThemes()
        {
            // Picking a theme runs a ChangeSettingAction through EditingContext on
            // AppearanceSettings.Theme. The second lambda gives the current theme for the
            // selection. The final predicate is false only for Theme.ActualTheme.
            return new EnumGalleryViewModel<Theme>(EditingContext, theme => new ChangeSettingAction<Theme>(
                    () => ParentViewModel.GridSet.AppearanceSettings.Theme,
                    v => ParentViewModel.GridSet.AppearanceSettings.Theme = v, theme),
                        () => ParentViewModel.GridSet.AppearanceSettings.Theme,
                        v => v != Theme.ActualTheme);
        }

        private ICommand CreateChangeCellGridSetStyleCommand()
        {
            // Cells already based on the chosen style with no overrides are skipped. Example: cell
            // A on p without overrides, B on p with overrides and C on q give a group of two
            // actions, for B and C.
            return new EditActionCommand<GridSetStyleViewModel>(EditingContext, p =>
                 new GridEditActionGroup(ParentViewModel.SelectedEditableStyleCells
                    .Where(x => x.BasedOnCellStyle != p || x.HasOverrides)
                    .Select(x => new ChangeCellStyleEditAction(x, p))));
        }

        private ICommand CreateRedefineStyleCommand()
        {
            // CanExecute builds a throwaway RedefineStyleEditAction just to read IsEffective. It
            // is re-evaluated whenever ParentViewModel notifies SelectedCells.
            return new EditActionCommand(EditingContext,
                () => new RedefineStyleEditAction(ParentViewModel.SelectedEditableStyleCells),
                () => new RedefineStyleEditAction(ParentViewModel.SelectedEditableStyleCells).IsEffective)
                .WithNotifier(ParentViewModel, d => AddDisposable(d), x => x.SelectedCells);
        }
    }
}
