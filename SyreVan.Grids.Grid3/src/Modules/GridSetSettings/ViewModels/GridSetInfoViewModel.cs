/*
 * Backs the grid set settings page: name, language, thumbnail, documentation link, writing area
 * activation, symbol display and description. Most setters wrap the change in an action run
 * through the editing context's DoAction and then raise a property change. The thumbnail image and
 * background color setters write to the grid set directly. Commands are created lazily and
 * navigate to a compatibility report page or the picture library page. On disposal, a rename whose
 * name is not valid and available is undone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Symbols;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels
{
    public class GridSetInfoViewModel : EditableGridSetDetailsTabViewModelBase
    {
        /// <summary>
        /// This is captured when the page opens and handed to each report page created later, so
        /// later edits do not change it.
        /// </summary>
        private readonly bool _gridSetHadUnsavedChanges;

        private readonly PictureLibrariesViewModel _pictureLibraries;

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        private ICommand _testDocumentationUrlCommand;

        private ICommand _viewReportCommand;
        private ICommand _symbolsCommand;
        private ObservableCollection<EnumValueViewModel<WritingAreaActivation>> _writingAreaActivationActions;
        private ObservableCollection<NameValueViewModel<bool>> _showSymbolsOptions;

        public override string Name => "Grid set".T("Grid Set Settings");

        public override bool HasAdditionalOptions => true;

        public override bool CanScroll => true;

        public IGridSetViewModel GridSet { get; private set; }

        public GridSetInfoViewModel(BrowserWindowViewModelBase window, GridEditingContext editingContext) : base(window, editingContext)
        {
            GridSet = editingContext.Grid.GridSet;

            _gridSetHadUnsavedChanges = editingContext.HadUnsavedChanges;
            // Automatic color prediction starts on only when the stored thumbnail background is
            // transparent.
            _automaticColorPrediction = ImageBackgroundColor == Colors.Transparent;
            // Created once and registered with AddDisposable, so it is disposed with this view
            // model. SymbolsCommand navigates to this same instance each time.
            _pictureLibraries = AddDisposable(new PictureLibrariesViewModel(window, editingContext, null));
        }

        #region Name tab

        public override string NewName
        {
            get { return GridSet.DisplayName; }
            set
            {
                // An action is recorded only when the name really changes, but the notification
                // and Validate still run for an equal value.
                if (GridSet.DisplayName != value) _editingContext.DoAction(new ChangeSettingAction<string>(() => GridSet.DisplayName, s => GridSet.DisplayName = s, value, Enumerable.Empty<string>())); // do not include previous and new values in save data
                NotifyOfPropertyChange(() => NewName);
                Validate();
            }
        }

        public override bool HasBeenRenamed => GridSet.HasBeenRenamed;

        public override string Language
        {
            // Returns the Languages entry that matches case-insensitively, so the list selection
            // lines up with the stored value. If no entry matches, the raw stored value is
            // returned.
            get { return Languages.SingleOrDefault(l => StringComparer.OrdinalIgnoreCase.Equals(l, GridSet.Settings.Language)) ?? GridSet.Settings.Language; }
            set
            {
                // The current language is captured as the undo value when the action is built.
                // There is no equality check, so choosing the same language still records an
                // action.
                _editingContext.DoAction(new SimpleAction<string>(GridSet.Settings.Language, () => { GridSet.Settings.Language = value; }, oldValue => GridSet.Settings.Language = oldValue, Enumerable.Empty<string>())); // do not include previous and new values in save data
                NotifyOfPropertyChange(() => Language);
            }
        }

        #endregion

        #region Image tab

        public override ISymbol GridSetSymbol
        {
            get => GridImageResolver.ResolveImage(GridSet.ThumbnailFileData, false);
            set
            {
                // The thumbnail is written straight to the grid set data rather than through the
                // editing context.
                GridSet.ThumbnailFileData.SetFromSymbol(value);
                NotifyOfPropertyChange(() => GridSetSymbol);
            }
        }

        public override Color ImageBackgroundColor
        {
            get => GridSet.Settings.ThumbnailBackground;
            set
            {
                GridSet.Settings.ThumbnailBackground = value;
                // The color list's selected item is invalidated so that it reflects the new
                // background.
                ImageBackgroundColors.InvalidateSelectedItem();
                NotifyOfPropertyChange(() => ImageBackgroundColor);
            }
        }

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        public override string DocumentationUrl
        {
            get { return GridSet.DocumentationUrl; }
            set { _editingContext.DoAction(new ChangeSettingAction<string>(() => GridSet.DocumentationUrl, s => GridSet.DocumentationUrl = s, value, Enumerable.Empty<string>())); }
        }

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        public ICommand TestDocumentationUrlCommand => _testDocumentationUrlCommand ?? (_testDocumentationUrlCommand = new RelayCommand(() => ServiceContainer.GlobalInstance.GetService<IUrlOpener>().OpenUrl(GridSet.FullDocumentationUrl)));

        public override NameValueViewModel<string> DocumentationSlugOption
        {
            // Returns null when the stored slug matches none of the options.
            get { return DocumentationSlugOptions.SingleOrDefault(dpo => dpo.Value == GridSet.DocumentationSlug); }
            set
            {
                // The setter reads value.Value, so it needs a non-null option.
                _editingContext.DoAction(new ChangeSettingAction<string>(() => GridSet.DocumentationSlug, s => GridSet.DocumentationSlug = s, value.Value, Enumerable.Empty<string>()));
            }
        }

        /// <summary>
        /// Each run creates a new report view model, adds it to the disposables and passes the flag
        /// captured at construction. GridSet is cast with as, so the report receives null when the
        /// set is not a GridSetViewModel.
        /// </summary>
        public override ICommand ViewReportCommand => _viewReportCommand ?? (_viewReportCommand = new RelayCommand(() => GoToPage(AddDisposable(new GridSetReportViewModel(Window, GridSet as GridSetViewModel, _gridSetHadUnsavedChanges)), false)));

        public override ICommand SymbolsCommand => _symbolsCommand ?? (_symbolsCommand = new DelegateCommand(() => GoToPage(_pictureLibraries, false)));

        #endregion

        #region Actions tab

        private IEnumerable<EnumValueViewModel<WritingAreaActivation>> GetWritingAreaActivationViewModels()
        {
            return EnumUtility.GetValues<WritingAreaActivation>().ToViewModels();
        }

        /// <summary>
        /// Built once from all values of the enum and then reused.
        /// </summary>
        public override ObservableCollection<EnumValueViewModel<WritingAreaActivation>> WritingAreaActivationActions => _writingAreaActivationActions ?? (_writingAreaActivationActions = new ObservableCollection<EnumValueViewModel<WritingAreaActivation>>(GetWritingAreaActivationViewModels()));

        public override EnumValueViewModel<WritingAreaActivation> SelectedWritingAreaActivation
        {
            // The getter reads GridSet.Settings.WritingAreaActivation, while the action reads and
            // writes GridSet.WritingAreaActivation.
            get { return WritingAreaActivationActions.SingleOrDefault(w => w.Value == GridSet.Settings.WritingAreaActivation); }
            set
            {
                _editingContext.DoAction(new SimpleAction<WritingAreaActivation>(GridSet.WritingAreaActivation, () => { GridSet.WritingAreaActivation = value.Value; }, oldValue => { GridSet.WritingAreaActivation = oldValue; }, Enumerable.Empty<string>())); // do not include previous and new values in save data
                NotifyOfPropertyChange(() => SelectedWritingAreaActivation);
            }
        }

        #endregion

        #region Appearance tab

        private IEnumerable<NameValueViewModel<bool>> GetShowSymbolOptions()
        {
            // The two fixed options map to the true and false values of ShowSymbols.
            yield return new NameValueViewModel<bool>(true, "Read and write with symbols".T("Grid Set Settings"));
            yield return new NameValueViewModel<bool>(false, "Read and write without symbols".T("Grid Set Settings"));
        }

        public override ObservableCollection<NameValueViewModel<bool>> ShowSymbolsOptions => _showSymbolsOptions ?? (_showSymbolsOptions = new ObservableCollection<NameValueViewModel<bool>>(GetShowSymbolOptions()));

        public override NameValueViewModel<bool> SelectedShowSymbolsOption
        {
            get => ShowSymbolsOptions.SingleOrDefault(w => w.Value == GridSet.Settings.ShowSymbols);
            set
            {
                // This action captures the current value for undo, the same way as the language
                // setter.
                _editingContext.DoAction(new SimpleAction<bool>(GridSet.Settings.ShowSymbols, () => { GridSet.Settings.ShowSymbols = value.Value; }, oldValue => { GridSet.Settings.ShowSymbols = oldValue; }, null));
                NotifyOfPropertyChange(() => SelectedShowSymbolsOption);
            }
        }

        #endregion

        public override string GridSetDescription
        {
            get => GridSet.Settings.Description;
            set
            {
                // As with the name, an action is recorded only on a real change, while the
                // notification always fires.
                if (GridSet.Settings.Description != value) _editingContext.DoAction(new SimpleAction<string>(GridSet.Settings.Description, () => { GridSet.Settings.Description = value; }, oldValue => GridSet.Settings.Description = oldValue, Enumerable.Empty<string>())); // do not include previous and new values in save data
                NotifyOfPropertyChange(() => GridSetDescription);
            }
        }

        #region Cleanup

        protected override void OnDispose()
        {
            string error;
            // This runs before the base dispose, so a name that is invalid or already taken among
            // the user grid sets is rolled back when the page closes. The validation error is
            // discarded.
            if (GridSet.HasBeenRenamed && !GridApp.UserGridSets.IsValidAndAvailableGridSetName(GridSet.DisplayName, GridSet.StorageGridSet, out error)) GridSet.UndoRename();
            base.OnDispose();
        }

        #endregion
    }
}
