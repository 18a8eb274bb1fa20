/*
 * Extends the embedded-file editor for sound files by making its test button a play and stop
 * toggle. _playing records the current state. Sound(bool) starts or stops the player and sets the
 * button caption and icon to match. Playback also stops when the player reports that it has
 * stopped, before browsing, and on dispose.
 */
using System.Threading.Tasks;
using SyreVan.Annotations;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class SelectMusicFileCommandParametersViewModel : SelectEmbeddedFileCommandParametersViewModel
    {
        private readonly ISoundPlayer _soundPlayer;
        private bool _playing;

        public SelectMusicFileCommandParametersViewModel(CommandViewModel command) : base(command, ExternalFileType.Sound)
        {
            // The player is registered through AddDisposable, tying its lifetime to this view
            // model.
            _soundPlayer = AddDisposable(ServiceProvider.CreateService<ISoundPlayer>());
            // When the player stops on its own, Sound(false) calls StopSound again and puts the
            // button back to its play caption and icon.
            AddDisposableEventHandler(h => _soundPlayer.PlaybackStopped += h, h => _soundPlayer.PlaybackStopped -= h, (sender, args) => Sound(false));
        }

        protected override Task BrowseForFileAsync(object parameter)
        {
            Sound(false); // stop music before opening browse dialog so that the act of "previewing" the media applied by the browser doesn't fight with the music playing
            return base.BrowseForFileAsync(parameter);
        }

        protected override void Test()
        {
            // Without file data, pressing the button does nothing, so playback is only ever
            // started when there is data to stream.
            if (FileData != null)
                Sound(!_playing);
        }

        protected void Sound(bool playSound)
        {
            if (playSound)
                _soundPlayer.PlaySoundAsync(FileData.GetStream, FileData.FileName, false);
            else
                _soundPlayer.StopSound();

            _playing = playSound;
            _testButton.Caption = _playing ? StringTranslator.T("Stop", "Speech") : PlayNowButtonText;
            _testButton.ButtonIcon = _playing ? ButtonCommandParameterEditorViewModel.ButtonIcons.Stop : ButtonCommandParameterEditorViewModel.ButtonIcons.Test;
        }

        protected override void OnDispose()
        {
            // Stopping first means the player does not keep playing after the editor is closed.
            Sound(false);
            base.OnDispose();
        }
    }
}
