/*
 * Backs the tab for creating a new blank grid set by wrapping a BlankGridSetSearchResultViewModel.
 * Name, language, symbol, background colour, rows and columns are forwarded to it, and each setter
 * raises its own notification. The constructor picks a language, seeds a unique name, validates
 * and then selects the blank item. Changing the name re-validates and reselects, so SelectedItem
 * is the blank set only while the form has no status.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    using System;
    using System.Linq;
    using Storage.Grid3;
    using Windows.Framework.ViewModels;
    using static Storage.PlatformUtility;
    using static Translation.StringTranslator;
    using static Common.Colors;

    public class BlankGridSetTabViewModel : EditableGridSetDetailsTabViewModelBase
    {
        private readonly BlankGridSetSearchResultViewModel _blankGridSet;

        public static string BlankGridSetTabName => PlatformType == Storage.PlatformType.Desktop
            ? T("New", "Add Grid Set Window")
            : T("Blank grid set", "Add Grid Set Window");

        public static string BlankGridSetTabDescription => T("Create a blank grid set.", "Add Grid Set Window");

        public override string Name => BlankGridSetTabName;

        public override string TabDescription => BlankGridSetTabDescription;

        public BlankGridSetTabViewModel(BrowserWindowViewModelBase parent, string language)
            : base(parent)
        {
            // A null or empty language falls back to the user's first configured language, or to
            // an empty string when none is configured.
            var blankLanguage = string.IsNullOrEmpty(language)
                ? GridApp.User.Settings.Languages.FirstOrDefault()?.Language ?? ""
                : language;
            _blankGridSet = new BlankGridSetSearchResultViewModel(blankLanguage);

            // Need to update the automatic prediction flag now _blankGridSet is set
            _automaticColorPrediction = ImageBackgroundColor == Transparent;

            // Initialise with a valid name
            _blankGridSet.NewName = GridApp.UserGridSets.GetNewGridSetName(_blankGridSet.Caption);
            // SetSelectedItem reads Form.HasStatus, so validation must run first for the selection
            // to reflect the seeded name.
            Validate();
            SetSelectedItem();
        }

        public override string NewName
        {
            get => _blankGridSet.NewName;
            set
            {
                _blankGridSet.NewName = value;
                NotifyOfPropertyChange(nameof(NewName));
                Validate();
                SetSelectedItem();
            }
        }

        public override string Language
        {
            // Returns the matching Languages entry, compared case-insensitively, so the list's own
            // spelling is shown. When no entry matches, the stored value is returned as is.
            get => Languages.SingleOrDefault(l => StringComparer.OrdinalIgnoreCase.Equals(l, _blankGridSet.Language))
                   ?? _blankGridSet.Language;
            set
            {
                _blankGridSet.Language = value;
                NotifyOfPropertyChange(nameof(Language));
            }
        }

        public override Symbols.ISymbol GridSetSymbol
        {
            get => _blankGridSet.ImageSymbol;
            set
            {
                _blankGridSet.ImageSymbol = value;
                NotifyOfPropertyChange(nameof(GridSetSymbol));
            }
        }

        public override Common.Color ImageBackgroundColor
        {
            // Before _blankGridSet is assigned in the constructor, this returns the default
            // thumbnail background colour instead.
            get => _blankGridSet == null ? GridSet.DefaultThumbnailBackgroundColor :  _blankGridSet.BackgroundColour;
            set 
            { 
                _blankGridSet.BackgroundColour = value; 
                NotifyOfPropertyChange(nameof(ImageBackgroundColor)); 
            }
        }

        public override bool ShowRowColumnOptions => true;

        public string RowsLabel => T("_Rows", "Add Grid Set Window");

        public override int Rows
        {
            get => _blankGridSet.Rows;
            set
            {
                _blankGridSet.Rows = value;
                NotifyOfPropertyChange(nameof(Rows));
            }
        }

        public string ColumnsLabel => T("_Columns", "Add Grid Set Window");

        public override int Columns
        {
            get => _blankGridSet.Columns;
            set
            {
                _blankGridSet.Columns = value;
                NotifyOfPropertyChange(nameof(Columns));
            }
        }

        /// <summary>
        /// With no form status the blank set becomes the selection; otherwise the selection is
        /// cleared.
        /// </summary>
        private void SetSelectedItem() => SelectedItem = !Form.HasStatus ? _blankGridSet : null;
    }
}
