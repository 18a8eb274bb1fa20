/*
 * Common base for sound browser tabs. It holds the tab's extra buttons view model and exposes it
 * both typed and through the base AdditionalButtons property. AddNewSoundViewModel posts its work
 * to the UI thread at idle priority and replaces any item showing the same caption with a new
 * result. It can also select the new item and start renaming it at once.
 */
using System;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BrowserView;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels
{
    public abstract class SoundTabViewModelBase : BrowserTabViewModelBase
    {
        public override bool CanScroll => false;

        public SoundBrowserWindowButtonsViewModel TypedAdditionalButtons { get; }

        public override ViewModelBase AdditionalButtons => TypedAdditionalButtons;

        protected SoundTabViewModelBase(BrowserWindowViewModelBase window, SoundBrowserWindowButtonsViewModel additionalButtons)
            : base(window)
        {
            TypedAdditionalButtons = additionalButtons;
        }

        public void AddNewSoundViewModel(SoundArchiveEntry result, string groupName, bool select = false, Func<string, IArchiveEntry, IArchiveEntry>? renamingFunc = null)
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(
                async () =>
                {
                    // may be old versions
                    var svm = Items.SingleOrDefault(item => item.Caption == result.Name) as SoundSearchResultViewModel;
                    if (svm is not null)
                        Items.Remove(svm);

                    // add new entry
                    var newSvm = new SoundSearchResultViewModel(result, groupName, renamingFunc);
                    Items.Add(newSvm);
                    if (select)
                    {
                        SelectedItem = newSvm;
                        await newSvm.SetIsEditingAsync(true);
                    }
                },
                false,
                InvokePriority.Idle);
        }

        [DependsOn(nameof(SelectedItem))]
        public virtual bool CanPlay => PlatformUtility.PlatformType != PlatformType.iOS || SelectedItem is SoundSearchResultViewModel;
    }
}
