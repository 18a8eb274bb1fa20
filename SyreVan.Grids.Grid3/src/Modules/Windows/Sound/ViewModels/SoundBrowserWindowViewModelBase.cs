/*
 * Base for sound browser windows: creates the shared play/stop buttons and asks the derived window
 * to build its tabs through a callback that adds each tab and disposes it with the window. Each
 * tab's selection changes are forwarded to the buttons' CanPlay, and playback stops whenever the
 * selected tab changes.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels
{
    public abstract class SoundBrowserWindowViewModelBase : BrowserWindowViewModelBase
    {
        private readonly SoundBrowserWindowButtonsViewModel _additionalButtons;

        public override string WindowTitle => StringTranslator.T("Sound Browser", "Sound Browser Window");

        protected SoundBrowserWindowViewModelBase(Action<SoundBrowserWindowViewModelBase, SoundBrowserWindowButtonsViewModel, Action<BrowserTabViewModelBase>> createTabsCallback)
        {
            _additionalButtons = AddDisposable(new SoundBrowserWindowButtonsViewModel(this));

            createTabsCallback(this, _additionalButtons, x => Tabs.Items.Add(AddDisposable(x)));

            // Only tabs added by the callback above are wired here; a tab added later would not
            // update CanPlay.
            foreach (var tab in Tabs.Items)
            {
                tab.AddPropertyChangedEventHandler(() => tab.SelectedItem, _additionalButtons.OnCanPlayChanged);
            }

            this.AddPropertyChangedEventHandler(() => Tabs.SelectedTab, (sender, args) => SelectedTabChanged());

            BrowserTabHistory.SetSelectedTab(this);
        }

        public void SelectedTabChanged()
        {
            _additionalButtons.IsPlaying = false;
        }
    }
}
