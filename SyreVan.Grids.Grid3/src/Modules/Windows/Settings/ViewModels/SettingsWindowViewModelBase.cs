/*
 * Base view model for the settings window. It sets up the editing context, works out the grid
 * set's languages and the locale the window shows, and builds the languages view model from that
 * locale's settings. OK saves every tab plus the user and computer settings with retry, then
 * closes the window. On the browser platform with a form tab showing, OK submits that form
 * instead. Disposing with no dialog result reverts settings, restores censoring and undoes every
 * recorded edit. OnGridSetLanguageChanged re-marks which languages are active and refreshes the
 * language list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.Services;
using SyreVan.Services;
using SyreVan.Grids.Storage;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ErrorHandling;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels
{
    public abstract class SettingsWindowViewModelBase : BrowserWindowViewModelBase
    {
        private readonly GridEditingContext _editingContext;
        private readonly List<string> _gridSetLanguages;
        private readonly Locale _settingsWindowLocale;

        private ICommand _okCommand;
        public GridSetInfoViewModel GridSetTab { get; set; }

        public override string WindowTitle => StringTranslator.T("Settings", "User Settings");

        public override string WindowIcon => @"\Resources\WindowIcons\settings.png";

        public override Color SidebarBackgroundColor => Color.FromRgb(87, 93, 99);
        
        public abstract Task Show(ClosableViewModelBase parent, Type initialTab = null, Action<BrowserTabViewModelBase> callback = null);

        public Locale SettingsWindowLocale => _settingsWindowLocale ?? ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false);

        public GridEditingContext EditingContext => _editingContext;

        protected SettingsWindowViewModelBase(GridEditingContext editingContext, IEnumerable<string> gridSetLanguages)
        {
            // If no context is passed in, the window creates its own and disposes of it.
            _editingContext = editingContext ?? AddDisposable(new GridEditingContext());

            Storage.Grid3.UserLanguageSettings.UserLanguage gridSetLanguageSettings = null;

            if (gridSetLanguages != null)
            {
                _gridSetLanguages = gridSetLanguages.Distinct().Where(GridApp.Locales.ContainsKey).ToList();

                // The list keeps only distinct, known locales. If none remain, it falls back to
                // the user's known languages, then to the UI locale's name.
                if (_gridSetLanguages.Count == 0)
                {
                    foreach (var language in GridApp.User.Settings.Languages
                        .Select(l => l.Language)
                        .Where(GridApp.Locales.ContainsKey)
                    )
                    {
                        _gridSetLanguages.Add(language);
                    }

                    if (!_gridSetLanguages.Any())
                    {
                        _gridSetLanguages.Add(ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false).Name);
                    }
                }

                // Picks the most frequent entry in the original, non-deduplicated list; for
                // example, [en, fr, en] gives en. Because GroupBy keeps first-seen order and the
                // sort is stable, ties go to the earliest-seen language.
                var locale = gridSetLanguages != null && gridSetLanguages.Any()
                    ? gridSetLanguages.GroupBy(s => s)
                        .OrderByDescending(group => group.Count())
                        .First().Key
                    : null;

                // An unknown or blank winner leaves this null. SettingsWindowLocale then falls
                // back to the UI locale, and the languages view model gets null settings.
                _settingsWindowLocale = !string.IsNullOrWhiteSpace(locale) && GridApp.Locales.ContainsKey(locale)
                        ? GridApp.Locales[locale]
                        : null;

                gridSetLanguageSettings = _settingsWindowLocale?.Settings;
            }
            
            Languages = new Settings.ViewModels.SettingsLanguagesViewModel(_editingContext, gridSetLanguageSettings);
        }

        protected void AddTab(BrowserTabViewModelBase tab)
        {
            Tabs.Items.Add(AddDisposable(tab));
        }

        protected override void OnDispose()
        {
            // With no dialog result, changes are discarded. Settings are reverted, censoring is
            // re-read from the reverted user settings, and edits are undone newest first.
            if (DialogResult == null)
            {
                GridApp.User.RevertSettings();
                GridApp.RevertComputerSettings();
                SymbolResolver.CensorSymbols = GridApp.User.Settings.SymbolSettings.Censored;
                if (_editingContext != null)
                {
                    while (_editingContext.HasActionsToUndo)
                    {
                        _editingContext.UndoLastAction();
                    }
                }
            }

            base.OnDispose();
        }

        public void GoToAuditoryFeedbackSettings()
        {
            // Selects the speech tab first, because the cast that follows relies on it being the
            // selected tab.
            BrowserTabHistory.SetSelectedTab(this, typeof(Modules.UserSettings.ViewModels.SpeechViewModel));
            ((Modules.UserSettings.ViewModels.SpeechViewModel)Tabs.SelectedTab).GoToAuditoryFeedbackSettings();
        }

        public override ICommand OkCommand =>
            _okCommand ?? (_okCommand = new RelayCommand(async o =>
                    {
                        if (Storage.PlatformUtility.PlatformType == PlatformType.Browser && Tabs.CurrentPage is FormBrowserTabViewModelBase t)
                        {
                            await t.Submit();
                        }
                        else
                        {
                            // Each tab's OnSave runs before the user and computer settings are
                            // written. All of it sits inside the retry wrapper, so a retry repeats
                            // the whole save.
                            await PersisterExceptionHandler.TryActionWithRetry(() =>
                            {
                                foreach (BrowserTabViewModelBase tab in Tabs.Items)
                                {
                                    tab.OnSave();
                                }

                                GridApp.User.Save(true);
                                GridApp.SaveComputerSettings();
                            }, StringTranslator.T("Failed to create user. Would you like to try again?", "User Window"));
                            // Closes with a placeholder result rather than null, since OnDispose
                            // reverts only when DialogResult is null.
                            await RequestCloseWindow(new DummySearchResultViewModel());
                        }
                    }
                )
            );

        public override bool IsOKAlwaysEnabled => true;

        public void OnGridSetLanguageChanged(object sender, string e)
        {
            Modules.GridExplorer.ViewModels.UserViewModel user = GridApp.User;

            // Languages are deactivated only when grid set languages were given; otherwise flags
            // are only ever switched on.
            if (_gridSetLanguages != null)
            {
                foreach (Storage.Grid3.UserLanguageSettings.UserLanguage l in user.Settings.Languages)
                {
                    l.IsActive = false;
                }
            }

            foreach (KeyValuePair<string, Locale> l in GridApp.Locales)
            {
                // The match ignores case: the grid set tab's language, or any grid set language,
                // activates that locale's settings.
                if ((GridSetTab != null && StringComparer.OrdinalIgnoreCase.Equals(GridSetTab.Language, l.Key))
                        || (_gridSetLanguages != null && _gridSetLanguages.Contains(l.Key, StringComparer.OrdinalIgnoreCase)))
                {
                    l.Value.Settings.IsActive = true;
                }
            }

            // Collects the active languages, sorted by locale key, taken from each locale's
            // Settings rather than from the user's entries.
            Storage.Grid3.UserLanguageSettings.UserLanguage[] languages = GridApp.Locales
                .Where(l => user.Settings.Languages.Any(u => StringComparer.OrdinalIgnoreCase.Equals(u.Language, l.Key) && u.IsActive))
                    .OrderBy(l => l.Key)
                    .Select(l => l.Value.Settings)
                .ToArray();

            // Assigns only when the sequence differs, so an unchanged list is not reset.
            if (Languages.Languages == null || !Languages.Languages.SequenceEqual(languages))
            {
                Languages.Languages = languages;
            }
        }
    }
}
