namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels
{
    /// <summary>The sound browser: the sound effects library and the user's own recordings.</summary>
    public class SoundBrowserWindowViewModel : SoundBrowserWindowViewModelBase
    {
        public SoundBrowserWindowViewModel()
            : base((window, buttons, addTab) =>
            {
                addTab(new SoundEffectsTabViewModel(window, buttons));
                addTab(new RecordingSoundTabViewModel(window, buttons));
            })
        {
        }
    }
}
