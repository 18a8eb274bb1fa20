/*
 * Placeholder implementations of the track and player interfaces. The sample track has a
 * translated title, uses the sample contact as its artist and lasts a fixed 2.5 minutes. The
 * player reports itself available but never plays: every query returns an empty sequence or null,
 * and every playback call does nothing.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo
{
    class SampleAudioTrack : IAudioTrack
    {
        #region IAudioTrack Implementation

        public string Title => StringTranslator.T("Example music or video", "Grid Editor");
        public string Album => string.Empty;
        public string Artist => ContactViewModel.SampleContactName;
        public TimeSpan Duration => TimeSpan.FromMinutes(2.5);

        /// <summary>
        /// Returns false for every track, even when the sample is compared with itself.
        /// </summary>
        public bool IsSameTrack(IAudioTrack other)
        {
            return false;
        }

        #endregion
    }

    class NoMusicPlayer : IMusicPlayer
    {
        #region IMusicPlayer Implementation

        /// <summary>
        /// Declared to satisfy the interface; nothing in this class raises either event.
        /// </summary>
        public event EventHandler<Framework.Media.MediaItemEventArgs> TrackChanged;
        public event EventHandler<ValueEventArgs<ViewModels.PlaybackStatus>> PlaybackStatusChanged;

        /// <summary>
        /// Reports available even though it cannot play, and IsPlaying is always false.
        /// </summary>
        public bool IsAvailable => true;
        public bool IsPlaying => false;

        /// <summary>
        /// These settable values are only stored; nothing in this class acts on them.
        /// </summary>
        public bool Mute { get; set; }
        public bool Shuffle { get; set; }
        public TimeSpan MediaPosition { get; set; }
        public ViewModels.PlaybackStatus PlaybackStatus { get; set; }

        /// <summary>
        /// Starts at 50, and the setter clamps values into 0 to 100, so 130 becomes 100 and -5
        /// becomes 0.
        /// </summary>
        private int _volume = 50;
        public int Volume
        {
            get { return _volume; }
            set { _volume = Math.Min(100, Math.Max(0, value)); }
        }

        /// <summary>
        /// AllTracks, GetGenre, GetAlbum and GetAlbumArt return null, while the enumerating queries
        /// return empty sequences, so callers see both forms of "nothing".
        /// </summary>
        public IAudioPlaylist AllTracks => null;

        public IEnumerable<string> GetItems(string type)
        {
            return Enumerable.Empty<string>();
        }

        public IEnumerable<string> GetAlbums(string artist)
        {
            return Enumerable.Empty<string>();
        }

        public IAudioPlaylist GetGenre(string genre)
        {
            return null;
        }

        public IAudioPlaylist GetAlbum(string album)
        {
            return null;
        }

        public IEnumerable<IAudioPlaylist> GetPlaylists()
        {
            return Enumerable.Empty<IAudioPlaylist>();
        }

        public string GetAlbumArt(string album)
        {
            return null;
        }

        public void SetPlaylist(IAudioPlaylist playlist, bool ignoreTrackChanges)
        { }

        public void PlayTrack(IAudioTrack track)
        { }

        public void Next()
        { }

        public void Previous()
        { }

        public void PlayFile(string path)
        { }

        #endregion
        #region IDisposable Implementation

        public void Dispose()
        { }

        #endregion

    }
}
