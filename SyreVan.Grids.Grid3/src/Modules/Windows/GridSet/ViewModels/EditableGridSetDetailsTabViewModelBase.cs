/*
 * Base class for tabs that edit a grid set's name, language, picture, background colour and
 * further optional settings. Subclasses supply the abstract values, and the many virtual members
 * default to inert values, such as null commands and setters that ignore input, so a subclass
 * overrides only what it shows. Picture and colour changes are wrapped as edit actions and run
 * through the grid editing context. When the user picks the "automatic" colour, a later picture
 * change also predicts and applies a matching background colour.
 */
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.GridGuide;
using SyreVan.Grids.Grid3.Framework.Imaging;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSetProperties.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Core;
using SyreVan.Grids.Storage.Upgrading;
using SyreVan.Symbols;
using SyreVan.Services;
using SyreVan.Speech;
using SyreVan.Text;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Annotations;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings;
    public abstract class EditableGridSetDetailsTabViewModelBase : BrowserTabViewModelBase
    {
        /// <summary>
        /// Set each time a colour is chosen from the gallery: true when Transparent was picked,
        /// false otherwise. While true, SetImage adds a predicted colour to every picture change.
        /// </summary>
        protected bool _automaticColorPrediction;

        /// <summary>
        /// Either the caller's context or one created and disposed with this tab; all picture and
        /// colour changes go through it.
        /// </summary>
        protected readonly GridEditingContext _editingContext;

        private ObservableCollection<NameValueViewModel<string>> _documentationSlugOptions;
        private GalleryViewModel<Common.Color> _imageBackgroundColors;

        #region Properties

        #region Bindable Properties

        public abstract string NewName { get; set; }

        public abstract string Language { get; set; }

        public IEnumerable<string> Languages { get; private set; }

        public abstract ISymbol GridSetSymbol { get; set; }

        public abstract Common.Color ImageBackgroundColor { get; set; }

        public string PictureButtonLabel => StringTranslator.T("Picture", "General");

        public PictureMenuViewModel PictureMenu { get; private set; }

        public override bool CanScroll => false;

        public string SettingsSectionLabel => StringTranslator.T("Settings", "General");

        public string SummarySectionLabel => StringTranslator.T("Summary", "General");

        public string DocumentationSectionLabel => GridFeatures.IsEnabled(FeatureFlags.GridGuide) ? GridGuideViewModel.GridGuideName : StringTranslator.T("Documentation", "General");

        /// <summary>
        /// Built on first access and reused afterwards.
        /// </summary>
        public ObservableCollection<NameValueViewModel<string>> DocumentationSlugOptions => _documentationSlugOptions ?? (_documentationSlugOptions = new ObservableCollection<NameValueViewModel<string>>(GridGuideOptions.GetGridGuideSlugOptions()));

        public virtual NameValueViewModel<string> DocumentationSlugOption { get; set; }

        public string NewNameLabel => StringTranslator.T("_Name", "General");
        public string NewNameWatermark => StringTranslator.T("Name", "General");

        public string LanguageLabel => StringTranslator.T("_Language", "General");

        public virtual bool HasBeenRenamed => true;
        public virtual bool HasAdditionalOptions => false;

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        public bool GridGuideEnabled => GridFeatures.IsEnabled(FeatureFlags.GridGuide);

        public virtual bool ShowRowColumnOptions => false;

        /// <summary>
        /// Offers 1 to 20 rows; the column choices below run from 1 to 25.
        /// </summary>
        public IEnumerable<int> RowOptions => Enumerable.Range(1, 20);

        public IEnumerable<int> ColumnOptions => Enumerable.Range(1, 25);

        /// <summary>
        /// By default reports one row and discards any value set; subclasses that show row and
        /// column options override both.
        /// </summary>
        public virtual int Rows { get => 1; set { } }

        public virtual int Columns { get => 1; set { } }

        public virtual ObservableCollection<NameValueViewModel<bool>> ShowSymbolsOptions => new ObservableCollection<NameValueViewModel<bool>>();

        public virtual NameValueViewModel<bool> SelectedShowSymbolsOption { get; set; }

        public virtual ObservableCollection<EnumValueViewModel<GridSetSettings.WritingAreaActivation>> WritingAreaActivationActions => null;

        public virtual EnumValueViewModel<GridSetSettings.WritingAreaActivation> SelectedWritingAreaActivation { get => null; set { } }

        public virtual string GridSetDescription { get => string.Empty; set { } }

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        public string DocumentationDescription =>
            StringTranslator.T("Address of online manual for this grid set. You can open the manual from the menu bar.", "General");

        public string TestDocumentationSlugLabel =>
            StringTranslator.T("View Documentation", "General");

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        public virtual string DocumentationUrl { get => string.Empty; set { } }

        public virtual bool HasDocumentation => false;

        public virtual ICommand ImportDocumentationCommand => null;
        public virtual ICommand ViewDocumentationCommand => null;

        public virtual ICommand RemoveDocumentationCommand => null;

        public virtual ICommand ViewReportCommand => null;

        public string SymbolsLabel => StringTranslator.T("Symbol Libraries", "General");

        public virtual ICommand SymbolsCommand => null;

        /// <summary>
        /// Built once on first access and disposed with the tab. Each swatch runs through an edit
        /// action command that can always execute, passing Transparent in as the automatic choice.
        /// The gallery highlights the current ImageBackgroundColor, and its automatic entry is
        /// labelled "Auto".
        /// </summary>
        public GalleryViewModel<Common.Color> ImageBackgroundColors => _imageBackgroundColors ?? (_imageBackgroundColors = AddDisposable(GalleryFactory.CreateColorGallery(value => new EditActionCommand(_editingContext, () => CreateImageBackgroundColorAction(value, value == Common.Colors.Transparent), () => true), () => new[] { ImageBackgroundColor }, Window, StringTranslator.T("Auto", "Grid Set Settings"), ServiceContainer.GlobalInstance.GetService<IIconLoader>().LoadIcon(IconName.ImageSearch))));

        #endregion

        #endregion

        #region Constructors

        protected EditableGridSetDetailsTabViewModelBase(BrowserWindowViewModelBase parent, GridEditingContext editingContext = null) : base(parent)
        {
            // A standalone context is created only when none is given, and the picture menu is
            // told which case applies.
            _editingContext = editingContext ?? AddDisposable(new GridEditingContext(false));

            // Initialise languages
            Languages = new ObservableCollection<string>(GridApp.Locales.Values.Select(l => l.Name));

            var standalone = editingContext == null;
            PictureMenu = AddDisposable(new PictureMenuViewModel(parent, () => NewName, () => GridSetSymbol, SetImage, false, null, standalone, editingContext));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears any earlier status first, so a name that is now valid removes the old error.
        /// </summary>
        protected void Validate()
        {
            Form.ResetStatus();
            string errorMessage = null;

            // The name is checked only when it has changed. While a grid is being edited, its
            // stored grid set is also passed to the name check.
            if (HasBeenRenamed)
            {
                GridApp.UserGridSets.IsValidAndAvailableGridSetName(NewName, _editingContext.Grid == null ? null : _editingContext.Grid.GridSet.StorageGridSet, out errorMessage);
            }

            if (errorMessage != null)
            {
                Form.SetStatusValidation(errorMessage);
            }
        }

        /// <summary>
        /// Passed to the picture menu as its callback for applying a chosen symbol.
        /// </summary>
        private void SetImage(ISymbol symbol)
        {
            var group = new GridEditActionGroup(new[]
            {
                new ChangeSettingAction<ISymbol>(() => GridSetSymbol, s => GridSetSymbol = s, symbol, Enumerable.Empty<string>())
            });

            // The colour is predicted from the incoming symbol because GridSetSymbol has not
            // changed yet when the group is built. Both changes share one group, so they are
            // applied as a single action.
            if (_automaticColorPrediction && symbol is DataSymbol backgroundDataSymbol)
            {
                group.Add(CreateImageBackgroundColorAction(ServiceContainer.GlobalInstance.GetService<IThumbnailColourPredictor>().Predict(backgroundDataSymbol)));
            }

            _editingContext.DoAction(group);
        }

        /// <summary>
        /// For example, picking Transparent with a data symbol as the current picture turns on
        /// automatic prediction and applies the predicted colour instead. With any other kind of
        /// symbol, Transparent is applied as it is.
        /// </summary>
        private GridEditAction CreateImageBackgroundColorAction(Common.Color value, bool autoColorPrediction)
        {
            _automaticColorPrediction = autoColorPrediction;

            if (_automaticColorPrediction
                && GridSetSymbol is DataSymbol backgroundDataSymbol)
            {
                value = ServiceContainer.GlobalInstance.GetService<IThumbnailColourPredictor>().Predict(backgroundDataSymbol);
            }

            return CreateImageBackgroundColorAction(value);
        }

        /// <summary>
        /// Wraps the colour change in a setting action that reads and writes ImageBackgroundColor,
        /// so the editing context can run it.
        /// </summary>
        private GridEditAction CreateImageBackgroundColorAction(Common.Color value)
        {
            return new ChangeSettingAction<Common.Color>(() => ImageBackgroundColor, c => ImageBackgroundColor = c, value, Enumerable.Empty<string>());
        }

        #endregion
    }
}
