/*
 * Drives music playback through a lazily created music player and video playback through a lazily
 * created video player, choosing between them by the type of the current media item. Grid cells
 * are filled through an auto-content source keyed "MusicVideo": library listings (tracks, albums,
 * artists, genres, playlists) come from the music player, while folder and file listings come from
 * a media navigator over a video library source. Selecting a cell starts playback, narrows the
 * listing, or passes the cell to the base class. Status changes from either player refresh the
 * play, fast-forward and fast-reverse indicators through one handler. When a cancellation token is
 * given, starting a video blocks the caller until the video leaves the Playing state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Contents.Media;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Framework.Variables;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;
using SyreVan.Grids.Storage.Services;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo
{
    public class MusicVideoPlugIn : MediaPlugInBase
    {
        /// <summary>
        /// Created once in the constructor and also handed to the base class through
        /// MediaFolderSource.
        /// </summary>
        private readonly IVideoFolderSource _videoFolderSource;

        /// <summary>
        /// Both player fields stay null until their property is first read;
        /// SetPlaybackIndicatorStatus reads the fields directly so it never forces creation.
        /// </summary>
        private IMusicPlayer _musicPlayer;
        private IVideoPlayer _videoPlayer;

        protected override IMediaFolderSource MediaFolderSource => _videoFolderSource;

        internal MediaPlayerCoreViewModel Core { get; }

        internal IMusicPlayer MusicPlayer
        {
            get
            {
                // On first access the service instance is created and registered for disposal; if
                // it reports itself unavailable, a NoMusicPlayer replaces it, and the unavailable
                // instance stays registered for disposal.
                if (_musicPlayer == null)
                {
                    _musicPlayer = AddDisposable(ServiceProvider.CreateService<IMusicPlayer>());
                    if (!_musicPlayer.IsAvailable)
                        _musicPlayer = AddDisposable(new NoMusicPlayer());

                    // Subscribing after the fallback attaches the handlers to whichever player
                    // ends up in the field; the remove lambdas read the field at disposal time.
                    AddDisposableEventHandler<EventHandler<MediaItemEventArgs>>(
                        h => _musicPlayer.TrackChanged += h, h => _musicPlayer.TrackChanged -= h,
                        HandleMusicPlayerTrackChanged);
                    AddDisposableEventHandler<EventHandler<ValueEventArgs<PlaybackStatus>>>(
                        h => _musicPlayer.PlaybackStatusChanged += h, h => _musicPlayer.PlaybackStatusChanged -= h,
                        HandlePlaybackStatusChanged);
                }
                return _musicPlayer;
            }
        }

        internal IVideoPlayer VideoPlayer
        {
            get
            {
                if (_videoPlayer == null)
                {
                    // The player is created on the UI thread, but the subscription below
                    // dereferences _videoPlayer as soon as this call returns, so it relies on the
                    // creation having run by then.
                    ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                    {
                        _videoPlayer = AddDisposable(ServiceProvider.CreateService<IVideoPlayer>());
                    });

                    AddDisposableEventHandler<EventHandler<ValueEventArgs<PlaybackStatus>>>(
                        h => _videoPlayer.PlaybackStatusChanged += h, h => _videoPlayer.PlaybackStatusChanged -= h,
                        HandlePlaybackStatusChanged);
                }
                return _videoPlayer;
            }
        }

        internal MusicVideoPlugIn(MusicVideoPlugInDefinition definition, GridViewer gridViewer)
            : base(definition, gridViewer, new MediaNavigator(false))
        {
            // Video listings are compared using the grid set's culture rules.
            _videoFolderSource = ServiceContainer.GlobalInstance.GetService<IMediaFolderSourceProvider>().CreateVideoLibrarySource(gridViewer.GridSet.CultureInfo.CompareInfo);
            Core = AddDisposable(new MediaPlayerCoreViewModel(this));
        }

        internal void PlayPause(ToggleAction action, CancellationToken? cancellationToken)
        {
            SetPlaybackStatus(action, PlaybackStatus.Playing, PlaybackStatus.Paused, cancellationToken);
        }

        internal void FastForward(ToggleAction action)
        {
            SetPlaybackStatus(action, PlaybackStatus.FastForward, PlaybackStatus.Playing, null);
        }

        internal void FastReverse(ToggleAction action)
        {
            SetPlaybackStatus(action, PlaybackStatus.FastReverse, PlaybackStatus.Playing, null);
        }

        /// <summary>
        /// The video player is used only when the current media is a video; otherwise, including
        /// when there is no current media, the music player is used. The toggle reads "on" as
        /// status == on, and switching off sets the off status, so FastForward off resumes Playing
        /// rather than pausing.
        /// </summary>
        private void SetPlaybackStatus(ToggleAction action, PlaybackStatus on, PlaybackStatus off, CancellationToken? cancellationToken)
        {
            var player = CurrentMedia is VideoMediaViewModel
                ? (IMediaPlayer)VideoPlayer
                : MusicPlayer;

            ToggleCommandUtility.UpdateToggle(() => player.PlaybackStatus == on,
                v =>
                {
                    player.PlaybackStatus = v ? on : off;
                    // The comparison reads the VideoPlayer property, which creates the video
                    // player if it does not exist yet; when switching a video on with a token, the
                    // call blocks in WaitForVideo.
                    if (v && player == VideoPlayer)
                        WaitForVideo(cancellationToken);
                },
                action);
        }

        /// <summary>
        /// Only the player matching the current media is stopped; with no current media, or any
        /// other media type, nothing happens.
        /// </summary>
        internal override void Stop()
        {
            if (CurrentMedia is VideoMediaViewModel)
                VideoPlayer.PlaybackStatus = PlaybackStatus.Stopped;
            else if (CurrentMedia is AudioTrackMediaViewModel)
                MusicPlayer.PlaybackStatus = PlaybackStatus.Stopped;
        }

        /// <summary>
        /// Setting a volume always unmutes first; the current level passed along is read from the
        /// music player, while the new value is written through Core.
        /// </summary>
        internal void SetVolume(SetValueOptions option, int volume)
        {
            Core.Mute = false;
            ToggleCommandUtility.SetValueOption(
                option,
                volume,
                MusicPlayer.Volume,
                v => Core.Volume = v,
                MediaVolumeCommandDefinition.Instance,
                GridViewer);
        }

        internal void ToggleMute(ToggleAction action)
        {
            ToggleCommandUtility.UpdateToggle(() => Core.Mute, v => Core.Mute = v, action);
            // The indicator is taken from MusicPlayer.Mute after the toggle, not from Core.Mute.
            GridViewer.SetIndicatorStatus(MuteToggleCommandDefinition.Instance, MusicPlayer.Mute ? SyreVan.Grids.Input.Indicators.IndicatorStatus.On : SyreVan.Grids.Input.Indicators.IndicatorStatus.Off);
        }

        internal void ToggleShuffle(ToggleAction action)
        {
            ToggleCommandUtility.UpdateToggle(() => MusicPlayer.Shuffle, v => MusicPlayer.Shuffle = v, action);
            GridViewer.SetIndicatorStatus(ShuffleToggleCommandDefinition.Instance, MusicPlayer.Shuffle ? SyreVan.Grids.Input.Indicators.IndicatorStatus.On : SyreVan.Grids.Input.Indicators.IndicatorStatus.Off);
        }

        /// <summary>
        /// Videos advance through the folder navigator, tracks through the music player; with no
        /// current media this does nothing.
        /// </summary>
        internal void Next()
        {
            if (CurrentMedia is VideoMediaViewModel)
                MediaNavigator.GoToNextFile();
            else if (CurrentMedia is AudioTrackMediaViewModel)
                MusicPlayer.Next();
        }

        internal void Previous()
        {
            if (CurrentMedia is VideoMediaViewModel)
                MediaNavigator.GoToPreviousFile();
            else if (CurrentMedia is AudioTrackMediaViewModel)
                MusicPlayer.Previous();
        }

        /// <summary>
        /// The cast throws if the source registered under "MusicVideo" is of another type;
        /// CreateAutoContentSource below supplies this type for that key.
        /// </summary>
        private MusicVideoAutoContentSource GetMusicVideoAutoContentSource()
        {
            return (MusicVideoAutoContentSource)GetAutoContentSource("MusicVideo");
        }

        protected override AutoContentSource CreateAutoContentSource(string autoContentType)
        {
            // Any other auto-content type yields null.
            return autoContentType == "MusicVideo"
                ? new MusicVideoAutoContentSource() : null;
        }

        internal string GetCurrentFilePath()
        {
            return MediaNavigator.GetCurrentFilePath();
        }

        internal void SetContentToAllTracks()
        {
            var playlist = MusicPlayer.AllTracks;
            // All library tracks are shown in shuffled order.
            GetMusicVideoAutoContentSource().SetContent(playlist.Tracks.Select(track => new AudioTrackCellContent(playlist, track, true)), AutoContentIndexing.Shuffled);
        }

        internal void SetContentToAllAlbums()
        {
            // Duplicate album titles are removed before cells are built; the artist list below
            // does the same, and the genre list also drops null or empty names.
            GetMusicVideoAutoContentSource().SetContent(
                MusicPlayer.GetItems("WM/AlbumTitle").Distinct().Select(t => new AlbumCellContent(t, MusicPlayer)), AutoContentIndexing.Shuffled);
        }

        internal void SetContentToAllArtists()
        {
            GetMusicVideoAutoContentSource().SetContent(
                MusicPlayer.GetItems("WM/AlbumArtist").Distinct().Select(a => new ArtistCellContent(a, MusicPlayer)), AutoContentIndexing.Shuffled);
        }

        internal void SetContentToAllGenres()
        {
            GetMusicVideoAutoContentSource().SetContent(
                MusicPlayer.GetItems("WM/Genre").Distinct().Where(g => !string.IsNullOrEmpty(g)).Select(g => new GenreCellContent(g)), AutoContentIndexing.Shuffled);
        }

        internal void SetContentToAllPlaylists()
        {
            GetMusicVideoAutoContentSource().SetContent(MusicPlayer.GetPlaylists().Select(p => new PlaylistCellContent(p)), AutoContentIndexing.Shuffled);
        }

        internal void SetContentToVideos(CommandExecutionType contentExecutionType)
        {
            MediaNavigator.ChangeFolder(_videoFolderSource.GetMyVideosFolder(), contentExecutionType);
        }

        internal void SetContentToEmbeddedMusicFile(FileData fileData)
        {
            // The grid is cleared before extraction, so if extraction yields null or an empty path
            // the grid stays empty and nothing plays.
            Stop();
            GetMusicVideoAutoContentSource().SetContent(Enumerable.Empty<MediaCellContentBase>(), AutoContentIndexing.Row);

            string musicFile = ExtractEmbeddedFile(fileData);
            if (string.IsNullOrEmpty(musicFile))
                return;

            MusicPlayer.PlayFile(musicFile);
        }

        /// <summary>
        /// preserveOrder true lists tracks in row order, false shuffles them; album selections keep
        /// order, genre selections shuffle.
        /// </summary>
        private void SetContentToPlaylist(IAudioPlaylist playlist, bool preserveOrder)
        {
            GetMusicVideoAutoContentSource().SetContent(
                playlist.Tracks.Select(t => new AudioTrackCellContent(playlist, t, false)),
                preserveOrder ? AutoContentIndexing.Row : AutoContentIndexing.Shuffled);
        }

        /// <summary>
        /// Rebuilds the folder listing in a fixed order: a parent cell when the navigator has a
        /// parent, then child folders, then one video cell per file.
        /// </summary>
        protected override void OnCurrentFolderChanged(object sender, FolderEventArgs args)
        {
            var content = new List<MediaCellContentBase>();
            if (MediaNavigator.HasParent)
                content.Add(new ParentFolderCellContent());
            content.AddRange(MediaNavigator.FolderNames.Select(f => new ChildFolderCellContent(f, new LibrarySymbol("[GRID3X]folder_video.wmf"))));
            // Each file cell's symbol is bound to VideoPlayer, so listing a folder creates the
            // video player.
            content.AddRange(MediaNavigator.Files.Select(e => new PhotoVideoCellContent(e.Caption, e.FullPath, new VideoSymbol(e.FullPath, VideoPlayer), args.ContentExecutionType)));
            GetMusicVideoAutoContentSource().SetContent(content, AutoContentIndexing.Column, args.RefreshedCurrentFolder);
        }

        protected override void OnCurrentFileChanged(object sender, Framework.Media.FileEventArgs args)
        {
            // A null file while a video is current is ignored, leaving that video in place.
            if (CurrentMedia is VideoMediaViewModel && args.MediaFile == null)
                return;

            Stop();
            // For a null file, playback stops and any current media is cleared; otherwise the new
            // video becomes current, starts (optionally paused on its first frame) and may block
            // in WaitForVideo.
            if (args.MediaFile == null)
            {
                if (CurrentMedia != null)
                    SetCurrentMedia(null, false);
                return;
            }

            SetCurrentMedia(new VideoMediaViewModel(this, args.MediaFile.FullPath), args.IsPrevious);
            VideoPlayer.PlayFile(args.MediaFile.FullPath, args.PauseFirstFrame);
            WaitForVideo(args.CancellationToken);
        }

        private void WaitForVideo(CancellationToken? cancellationToken)
        {
            // Without a token, or with one already cancelled, this returns at once and never
            // blocks.
            if (cancellationToken == null || cancellationToken.Value.IsCancellationRequested)
                return;
            // Cancelling stops the video; the resulting status change releases the wait below.
            cancellationToken.Value.Register(() => VideoPlayer.PlaybackStatus = PlaybackStatus.Stopped);

            var waitHandle = new ManualResetEvent(false);
            EventHandler<ValueEventArgs<PlaybackStatus>> handler = (s, e) =>
            {
                // Any status other than Playing releases the wait, e.g. Paused, Stopped or
                // FastForward. The catch covers the handler firing after the finally block has
                // disposed the event.
                if (e.Value != PlaybackStatus.Playing)
                {
                    try { waitHandle.Set(); }
                    catch (ObjectDisposedException) { }
                }
            };

            try
            {
                // Subscribing before setting Playing ensures a status change raised during or
                // right after that call is not missed.
                VideoPlayer.PlaybackStatusChanged += handler;
                VideoPlayer.PlaybackStatus = PlaybackStatus.Playing;
                waitHandle.WaitOne();
            }
            finally
            {
                VideoPlayer.PlaybackStatusChanged -= handler;
                waitHandle.Dispose();
            }
        }

        public override void OnAutoContentSelected(CellContentBase cellContent,
            CancellationToken? cancellationToken)
        {
            // A track cell stops any current video, loads the track's playlist, plays the track
            // and lists the playlist in row order.
            if (cellContent is AudioTrackCellContent)
            {
                if (CurrentMedia is VideoMediaViewModel)
                    VideoPlayer.PlaybackStatus = PlaybackStatus.Stopped;

                var actc = (AudioTrackCellContent)cellContent;
                MusicPlayer.SetPlaylist(actc.Playlist, true);
                MusicPlayer.PlayTrack(actc.AudioTrack);
                SetContentToPlaylist(actc.Playlist, true);
            }
            else if (cellContent is PlaylistCellContent)
            {
                // A playlist cell stops playback, lists the playlist in order and plays its first
                // track only when it has tracks.
                Stop();
                var pcc = (PlaylistCellContent)cellContent;
                SetContentToPlaylist(pcc.Playlist, true);
                MusicPlayer.SetPlaylist(pcc.Playlist, false);
                if (pcc.Playlist.Tracks.Any())
                    MusicPlayer.PlayTrack(pcc.Playlist.Tracks.First());
            }
            else if (cellContent is GenreCellContent)
            {
                // The genre name is taken from the cell caption; genre and album selections only
                // list tracks and start no playback.
                SetContentToPlaylist(MusicPlayer.GetGenre(cellContent.Caption), false);
            }
            else if (cellContent is AlbumCellContent)
            {
                var acc = (AlbumCellContent)cellContent;
                SetContentToPlaylist(MusicPlayer.GetAlbum(acc.Album), true);
            }
            else if (cellContent is ArtistCellContent)
            {
                var acc = (ArtistCellContent)cellContent;
                // An artist cell lists that artist's distinct albums in shuffled order.
                GetMusicVideoAutoContentSource().SetContent(MusicPlayer.GetAlbums(acc.Artist).Distinct().Select(a => new AlbumCellContent(a, MusicPlayer)), AutoContentIndexing.Shuffled);
            }
            else
                base.OnAutoContentSelected(cellContent, cancellationToken);
        }

        private void HandleMusicPlayerTrackChanged(object sender, MediaItemEventArgs e)
        {
            // Keeps the current media in step with tracks the music player moves to, passing along
            // whether the move went backwards.
            SetCurrentMedia(e.Item, e.IsPrevious);
        }

        /// <summary>
        /// A status change from either player refreshes all three indicators, since one player's
        /// change can affect what each indicator shows.
        /// </summary>
        private void HandlePlaybackStatusChanged(object sender, ValueEventArgs<PlaybackStatus> e)
        {
            SetPlaybackIndicatorStatus(PlayCommandDefinition.Instance, PlaybackStatus.Playing);
            SetPlaybackIndicatorStatus(FastForwardCommandDefinition.Instance, PlaybackStatus.FastForward);
            SetPlaybackIndicatorStatus(FastReverseCommandDefinition.Instance, PlaybackStatus.FastReverse);
        }

        private void SetPlaybackIndicatorStatus(IndicatorStateKey key, PlaybackStatus status)
        {
            // An indicator is on when either already-created player is in that status; e.g. music
            // Paused and video FastForward turns FastForward on and Play off.
            bool state = (_musicPlayer != null && _musicPlayer.PlaybackStatus == status) ||
                (_videoPlayer != null && _videoPlayer.PlaybackStatus == status);
            GridViewer.SetIndicatorStatus(key, state ? SyreVan.Grids.Input.Indicators.IndicatorStatus.On : SyreVan.Grids.Input.Indicators.IndicatorStatus.Off);
        }
    }
}
