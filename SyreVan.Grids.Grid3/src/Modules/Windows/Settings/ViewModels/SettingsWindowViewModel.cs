using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels
{
    /// <summary>
    /// The settings window: the user's settings pages, and the open grid set's pages when it was opened on one. The
    /// language pages show the user's active languages, or the grid set's language.
    /// OK saves every page and the user (<see cref="SettingsWindowViewModelBase.OkCommand"/>); closing without OK
    /// reverts the user's settings and undoes the grid set's changes.
    /// </summary>
    public class SettingsWindowViewModel : SettingsWindowViewModelBase
    {
        public SettingsWindowViewModel(GridEditingContext editingContext, IEnumerable<string> gridSetLanguages, bool inEditor)
            : base(editingContext, gridSetLanguages)
        {
            var settings = GridApp.User.Settings;
            if (EditingContext.Target != null)
            {
                GridSetTab = new GridSetInfoViewModel(this, EditingContext);
                GridSetTab.AddPropertyChangedEventHandler(() => GridSetTab.Language, OnGridSetLanguageChanged);
            }
            OnGridSetLanguageChanged(this, GridSetTab?.Language);
            AddTab(new InfoViewModel(this, GridApp.User));
            AddTab(new SpeechViewModel(this, EditingContext, settings.SpeechSettings));
            AddTab(new SymbolsViewModel(this, settings.SymbolSettings));
            AddTab(new PredictionSpellingViewModel(this, settings.DictionarySettings));
            AddTab(new DictionariesViewModel(this, settings.DictionarySettings, EditingContext));
            AddTab(new WebBrowserViewModel(this, settings.WebBrowserSettings));
            AddTab(new AccountsViewModel(this, EditingContext.Target?.IsComputerControl == true));
            if (EditingContext.Target != null)
            {
                AddTab(GridSetTab);
                AddTab(new PictureLibrariesViewModel(this, EditingContext));
            }
        }

        public override async Task Show(ClosableViewModelBase parent, Type initialTab = null, Action<BrowserTabViewModelBase> callback = null)
        {
            if (initialTab == null)
            {
                BrowserTabHistory.SetSelectedTab(this);
            }
            else
            {
                BrowserTabHistory.SetSelectedTab(this, Tabs.Items.FirstOrDefault(t => initialTab.IsInstanceOfType(t))?.GetType());
            }
            callback?.Invoke(Tabs.SelectedTab);
            await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowBrowserWindow(this, parent);
        }
    }
}
