/*
 * Drives the Play/Stop button shared by the sound browser's tabs. Setting IsPlaying plays the
 * selected item of the current tab or stops playback, and _currentlyPlaying records which result
 * view model is marked as playing, under a lock because both Stop and the player's PlaybackStopped
 * event clear it. When playback ends by itself, OnPlaybackStopped clears the mark and sets
 * IsPlaying back to false.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels
{
    public class SoundBrowserWindowButtonsViewModel : ViewModelBase
    {
		#region fields

		private readonly BrowserWindowViewModelBase _parent;
		private readonly ISoundPlayer _soundPlayer;

		private SoundSearchResultViewModel _currentlyPlaying;
		private bool _isPlaying;
		#endregion

		#region init

		public SoundBrowserWindowButtonsViewModel(BrowserWindowViewModelBase parent)
		{
			_parent = parent;

            // Registered with AddDisposable so the player's lifetime is tied to this view model.
            _soundPlayer = AddDisposable(ServiceProvider.CreateService<ISoundPlayer>());
			_soundPlayer.PlaybackStopped += OnPlaybackStopped;
		}

		protected override void OnDispose()
		{
			// Unsubscribed before Stop so stopping during disposal is not handled by
			// OnPlaybackStopped.
			_soundPlayer.PlaybackStopped -= OnPlaybackStopped;
			Stop();
			base.OnDispose();
		}

		#endregion

		#region properties

		public bool CanPlay => SelectedTab.CanPlay;

		[DependsOn(nameof(IsPlaying))]
		public string PlayPauseButtonText => _isPlaying ? StringTranslator.T("_Stop", "Sound Browser Window") : StringTranslator.T("_Play", "Sound Browser Window");

		public bool IsPlaying
		{
			get { return _isPlaying; }
			set
			{
				if (_isPlaying == value) return;
				_isPlaying = value;

				if (value)
					Play(SelectedTab.SelectedItem as SoundSearchResultViewModel);
				else
					Stop();

                NotifyOfPropertyChange(nameof(IsPlaying));
			}
		}

        /// <summary>
        /// Every tab in the parent window must derive from SoundTabViewModelBase or this cast
        /// throws.
        /// </summary>
        private SoundTabViewModelBase SelectedTab => (SoundTabViewModelBase)_parent.Tabs.SelectedTab;

        #endregion

		#region methods

        public void OnCanPlayChanged(object sender, SearchResultViewModelBase newValue)
        {
            NotifyOfPropertyChange(nameof(CanPlay));
        }

        public void Play(SoundSearchResultViewModel soundViewModel)
		{
            // Stopping first keeps at most one result marked as playing.
            Stop();
            if (soundViewModel != null)
            {
                lock (_currentlyPlayingLockObject)
                {
                    _currentlyPlaying = soundViewModel;
                    _currentlyPlaying.IsPlaying = true;

                    _soundPlayer.PlaySoundAsync(() => soundViewModel.SearchResult.ArchiveEntry.Read(), soundViewModel.SearchResult.ArchiveEntry.FullName);
                }
            }
        }

		private readonly object _currentlyPlayingLockObject = new object();
		private void SetCurrentlyPlayingFalse()
		{
			lock (_currentlyPlayingLockObject)
			{
				if (_currentlyPlaying != null)
				{
					_currentlyPlaying.IsPlaying = false;
					_currentlyPlaying = null;
				}
			}
		}

		private void Stop()
        {
            SetCurrentlyPlayingFalse();
			_soundPlayer.StopSound();
        }

		/// <summary>
		/// Trace for a sound that ends on its own: the mark is cleared, then IsPlaying = false
		/// calls Stop, whose clear is now a no-op before StopSound runs. If IsPlaying was already
		/// false the setter returns at once.
		/// </summary>
		private void OnPlaybackStopped(object sender, EventArgs e)
		{
			SetCurrentlyPlayingFalse();
			IsPlaying = false;
		}

		#endregion

    }
}
