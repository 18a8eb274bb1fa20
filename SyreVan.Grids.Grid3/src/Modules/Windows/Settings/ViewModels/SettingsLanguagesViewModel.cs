/*
 * Keeps an array of user language settings and a current selection, and derives the other bindable
 * values from these two. The selection is resolved lazily: when the stored one is missing or no
 * longer in the array, the getter picks the entry matching the open grid's grid set locale
 * settings, or else the first entry. DependsOn attributes tie change notification for HasMultiple,
 * LanguageList and SelectedLanguage to Languages and Selected. The abstract tab base watches the
 * parent window's Languages.Selected and runs OnSelectedLanguageChanged once at construction, so
 * derived tabs start from the current choice.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSets.EventArgs;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Services;
using SyreVan.Translation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using UserLanguage = SyreVan.Grids.Storage.Grid3.UserLanguageSettings.UserLanguage;

namespace SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels
{
    public class SettingsLanguagesViewModel : ViewModelBase, ILanguagesViewModel
    {
        private GridEditingContext _editingContext;
        private UserLanguage[] _languages;
        private UserLanguage _selectedLanguage;

        public UserLanguage[] Languages
        {
            get { return _languages; }
            set
            {
                _languages = value;
                NotifyOfPropertyChange("Languages");
            }
        }

        [DependsOn("Languages")]
        public bool HasMultiple { get { return Languages.Count() > 1; } }

        [DependsOn("Languages")]
        public UserLanguage Selected
        {
            get
            {
                // The selection is re-resolved when it is null or stale, for example after
                // Languages is replaced by an array that no longer holds it. When the array is
                // empty, the stored value is returned unchanged.
                if (_selectedLanguage == null || !Languages.Contains(_selectedLanguage))
                {
                    if (Languages.Any())
                    {
                        // Assigning through the property setter stores the choice and raises
                        // change notification. With Languages [A, B] and the open grid's locale
                        // settings equal to B, the result is B. With no grid open, the result is
                        // A.
                        Selected = Languages.FirstOrDefault(l => _editingContext.Grid != null && l == _editingContext.Grid.GridSet.Locale.Settings)
                            ?? Languages.First();
                    }
                }
                return _selectedLanguage;
            }
            set
            {
                _selectedLanguage = value;
                NotifyOfPropertyChange("Selected");
            }
        }

        [DependsOn("Languages")]
        public ObservableCollection<string> LanguageList { get { return new ObservableCollection<string>(Languages.Select(l => l.Language)); } }

        [DependsOn("Selected")]
        public string SelectedLanguage
        {
            get { return Selected != null ? Selected.Language : null; }
            // Matching is by Language string. A string that matches no entry sets Selected to
            // null, and the next get then falls back to the default choice.
            set { Selected = Languages.FirstOrDefault(l => l.Language == value); }
        }

        public SettingsLanguagesViewModel(GridEditingContext editingContext, UserLanguage selectedLanguage = null)
        {
            _editingContext = editingContext;
            // The initial selection is not checked here. The Selected getter validates it against
            // Languages on first read.
            _selectedLanguage = selectedLanguage;
        }
    }

    public abstract class SettingsWindowLanguageTabViewModelBase : BrowserTabViewModelBase
    {
        private readonly BrowserWindowViewModelBase _parent;

        protected GridEditingContext EditingContext { get; private set; }
        public BrowserWindowViewModelBase Parent { get { return _parent; } }
        public override bool HasLanguageSettings { get { return true; } }

        protected SettingsWindowLanguageTabViewModelBase(BrowserWindowViewModelBase parent, GridEditingContext editingContext = null)
            : base(parent)
        {
            _parent = parent;
            EditingContext = editingContext;

            if (_parent != null)
            {
                var languages = _parent.Languages;
                // The handler is bound to this particular Languages instance, captured in a local,
                // and fires whenever its Selected changes.
                this.AddPropertyChangedEventHandler(() => languages.Selected, OnSelectedLanguageChanged);
                // The handler is called once at once, so the derived tab sees the current
                // selection without waiting for a change.
                OnSelectedLanguageChanged(this, _parent.Languages.Selected);
            }
        }

        protected abstract void OnSelectedLanguageChanged(object sender, UserLanguage e);
    }

}
