/*
 * Stand-ins for the operating system's media player (music with its library, and video). There is no
 * sound or video device here. The music library is the audio files under a folder, described by their
 * tags (read with TagLib); its playlists are the .m3u files there, and an album's art is the folder.jpg
 * or cover.jpg beside its tracks. Playing keeps a player's state: the file or track and its position,
 * which runs with the clock while it plays (five times as fast winding forward, backward when winding
 * back), the playlist (shuffled when shuffle is on), volume and mute. When a track ends the next one of
 * the playlist plays, and after the last one, or at the end of a video, the player stops. A video's
 * picture can't be decoded, so videos have no thumbnails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo
{
    /// <summary>The position in a file, running with the clock while it plays, and the end of the file.</summary>
    public abstract class MediaPlayerBase : IMediaPlayer
    {
        /// <summary>
        /// Guards the status, clock, start position and end timer; every caller of Seek holds it.
        /// </summary>
        protected readonly object _lock = new object();
        /// <summary>
        /// Measures wall time since the last seek or status change.
        /// </summary>
        private readonly Stopwatch _clock = new Stopwatch();
        /// <summary>
        /// Position when the clock was last restarted; the current position is derived from it and
        /// the elapsed time.
        /// </summary>
        private TimeSpan _positionAtClockStart;
        private PlaybackStatus _playbackStatus;
        /// <summary>
        /// One-shot timer that fires when playing forward reaches Duration; null otherwise.
        /// </summary>
        private System.Threading.Timer _endTimer;

        public event EventHandler<ValueEventArgs<PlaybackStatus>> PlaybackStatusChanged;

        public bool Mute { get; set; }

        /// <summary>
        /// Zero when the length could not be read; then no end timer is set and the position is not
        /// capped above.
        /// </summary>
        protected TimeSpan Duration { get; private set; }

        public PlaybackStatus PlaybackStatus
        {
            get => _playbackStatus;
            // The current position is read at the old rate before the status changes, since Rate
            // depends on it; Stopped resets the position to zero instead, and Seek restarts the
            // clock at the new rate.
            set
            {
                lock (_lock)
                {
                    // Setting the same status does nothing and raises no event.
                    if (_playbackStatus == value)
                        return;
                    var position = value == PlaybackStatus.Stopped ? TimeSpan.Zero : MediaPosition;
                    _playbackStatus = value;
                    Seek(position);
                }
                // Raised after the lock is released.
                PlaybackStatusChanged?.Invoke(this, new ValueEventArgs<PlaybackStatus>(value));
            }
        }

        public TimeSpan MediaPosition
        {
            get
            {
                lock (_lock)
                {
                    // E.g. seek to 10 s, fast forward for 2 s: 10 + 2 × 5 = 20 s; fast reverse for
                    // 3 s gives 10 − 15 = −5 s, clamped to 0; a 15 s file caps 20 s at 15 s;
                    // paused or stopped the rate is 0, so the position holds.
                    var position = _positionAtClockStart + TimeSpan.FromTicks((long)(_clock.Elapsed.Ticks * Rate));
                    return position < TimeSpan.Zero ? TimeSpan.Zero : Duration > TimeSpan.Zero && position > Duration ? Duration : position;
                }
            }
            set
            {
                lock (_lock)
                {
                    Seek(value);
                }
            }
        }

        private double Rate => _playbackStatus switch
        {
            PlaybackStatus.Playing => 1,
            PlaybackStatus.FastForward => 5,
            PlaybackStatus.FastReverse => -5,
            _ => 0
        };

        /// <summary>Opens a file at its start: its length is read from its tags.</summary>
        protected void Open(string path)
        {
            var duration = TimeSpan.Zero;
            try
            {
                // A null path opens nothing and leaves the duration at zero.
                using var file = path == null ? null : TagLib.File.Create(path);
                duration = file?.Properties?.Duration ?? TimeSpan.Zero;
            }
            catch (Exception e) when (e is TagLib.UnsupportedFormatException || e is TagLib.CorruptFileException || e is IOException)
            {
            }
            lock (_lock)
            {
                Duration = duration;
                Seek(TimeSpan.Zero);
            }
        }

        /// <summary>
        /// Must run under _lock; it disposes any previous end timer so only the latest seek can end
        /// the file.
        /// </summary>
        private void Seek(TimeSpan position)
        {
            _positionAtClockStart = position;
            _clock.Restart();
            _endTimer?.Dispose();
            _endTimer = null;
            if (Rate > 0 && Duration > TimeSpan.Zero)
            {
                // Remaining wall time is the remaining media time divided by the rate; e.g. a 180
                // s file at 60 s in fast forward ends after 24 s; reverse, paused and stopped set
                // no timer, so reverse stops at zero without an event.
                var remaining = TimeSpan.FromTicks((long)(Math.Max(0, (Duration - position).Ticks) / Rate));
                // System.Threading.Timer calls back on a thread-pool thread, so OnEndReached runs
                // off the caller's thread.
                _endTimer = new System.Threading.Timer(_ => OnEndReached(), null, remaining, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>The file played to its end.</summary>
        protected virtual void OnEndReached() => PlaybackStatus = PlaybackStatus.Stopped;

        public virtual void Dispose()
        {
            // Stopped has rate 0, so Seek leaves no end timer behind.
            PlaybackStatus = PlaybackStatus.Stopped;
        }
    }

    public class VideoPlayer : MediaPlayerBase, IVideoPlayer
    {
        /// <summary>The video playing.</summary>
        public string CurrentFile { get; private set; }

        /// <summary>
        /// Only stored; nothing here acts on it.
        /// </summary>
        public int Volume { get; set; } = 50;

        public byte[] ThumbnailFile(string path) => null;

        /// <summary>
        /// Stopping first makes the final assignment a real change, so it raises
        /// PlaybackStatusChanged; the file is opened with the clock not running, and Paused holds
        /// the position at zero.
        /// </summary>
        public void PlayFile(string path, bool pauseFirstFrame)
        {
            PlaybackStatus = PlaybackStatus.Stopped;
            CurrentFile = path;
            Open(path);
            PlaybackStatus = pauseFirstFrame ? PlaybackStatus.Paused : PlaybackStatus.Playing;
        }
    }

    public class MusicPlayer : MediaPlayerBase, IMusicPlayer
    {
        /// <summary>
        /// Compared against the lower-cased extension, so the match ignores case.
        /// </summary>
        private static readonly string[] AudioExtensions = { ".mp3", ".m4a", ".wma", ".flac", ".ogg", ".wav" };
        private readonly string _folder;
        private readonly Random _random = new Random();
        /// <summary>
        /// Read once on first use and not refreshed afterwards.
        /// </summary>
        private List<AudioTrack> _library;
        private IAudioPlaylist _playlist;
        /// <summary>
        /// The current playlist in play order, shuffled when Shuffle is on.
        /// </summary>
        private List<IAudioTrack> _order = new List<IAudioTrack>();
        private bool _shuffle;
        private int _volume = 50;

        /// <param name="folder">The folder of the music library.</param>
        public MusicPlayer(string folder)
        {
            _folder = folder;
        }

        public event EventHandler<MediaItemEventArgs> TrackChanged;

        public bool IsAvailable => true;

        /// <summary>The track playing, or about to play.</summary>
        public IAudioTrack CurrentTrack { get; private set; }

        public int Volume
        {
            get => _volume;
            // E.g. 150 becomes 100 and −5 becomes 0.
            set => _volume = Math.Clamp(value, 0, 100);
        }

        public bool Shuffle
        {
            get => _shuffle;
            set
            {
                // The current playlist is reordered at once, with a new random order each time
                // shuffle is set on; the current track is kept.
                _shuffle = value;
                if (_playlist != null)
                    _order = Order(_playlist);
            }
        }

        private List<AudioTrack> Library => _library ??= ReadLibrary();

        /// <summary>
        /// One entry per track, so duplicates and nulls remain; an unknown type gives an empty
        /// sequence.
        /// </summary>
        public IEnumerable<string> GetItems(string type) => type switch
        {
            "WM/AlbumTitle" => Library.Select(t => t.Album),
            "WM/AlbumArtist" => Library.Select(t => t.AlbumArtist),
            "WM/Genre" => Library.Select(t => t.Genre),
            _ => Enumerable.Empty<string>()
        };

        public IEnumerable<string> GetAlbums(string artist) => Library.Where(t => t.AlbumArtist == artist).Select(t => t.Album);

        /// <summary>
        /// Sorted by artist, then album, then track number; a new playlist is built on each access.
        /// </summary>
        public IAudioPlaylist AllTracks => new AudioPlaylist(string.Empty, Library.OrderBy(t => t.Artist).ThenBy(t => t.Album).ThenBy(t => t.TrackNumber));

        public IAudioPlaylist GetGenre(string genre) => new AudioPlaylist(genre, Library.Where(t => t.Genre == genre));

        public IAudioPlaylist GetAlbum(string album) => new AudioPlaylist(album, Library.Where(t => t.Album == album).OrderBy(t => t.TrackNumber).ThenBy(t => t.Title));

        /// <summary>
        /// Re-reads the playlist files on each call, in ordinal path order; the pattern also
        /// matches extensions that begin with .m3u, such as .m3u8.
        /// </summary>
        public IEnumerable<IAudioPlaylist> GetPlaylists()
        {
            if (!Directory.Exists(_folder))
                return Enumerable.Empty<IAudioPlaylist>();
            return Directory.EnumerateFiles(_folder, "*.m3u*", SearchOption.AllDirectories)
                            .OrderBy(f => f, StringComparer.Ordinal)
                            .Select(f => new AudioPlaylist(Path.GetFileNameWithoutExtension(f),
                                File.ReadAllLines(f)
                                    .Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                                    .Select(l => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(f), l.Trim())))
                                    .Select(p => Library.FirstOrDefault(t => t.FullPath == p))
                                    .Where(t => t != null)))
                            .ToList();
        }

        public string GetAlbumArt(string album)
        {
            // Uses the folder of the album's first track in library order; folder.jpg is preferred
            // to cover.jpg, and null comes back when neither exists or the album is unknown.
            var folder = Library.Where(t => t.Album == album).Select(t => Path.GetDirectoryName(t.FullPath)).FirstOrDefault();
            return folder == null ? null : new[] { "folder.jpg", "cover.jpg" }.Select(n => Path.Combine(folder, n)).FirstOrDefault(File.Exists);
        }

        public void SetPlaylist(IAudioPlaylist playlist, bool ignoreTrackChanges)
        {
            _playlist = playlist;
            _order = Order(playlist);
            // Unless told to ignore track changes, the first track becomes current without
            // playing; an empty playlist changes nothing.
            if (!ignoreTrackChanges && _order.Any())
                ChangeTrack(_order[0], false, false);
        }

        public void PlayTrack(IAudioTrack track)
        {
            // A track not in the current order replaces the playlist with one holding only that
            // track, without announcing a track change.
            if (!_order.Any(t => t.IsSameTrack(track)))
                SetPlaylist(new AudioPlaylist(string.Empty, new[] { track }), true);
            ChangeTrack(_order.First(t => t.IsSameTrack(track)), false, true);
        }

        public void PlayFile(string path)
        {
            // An unreadable file still plays as a track named after the file, with no tags and
            // zero duration, so it never ends by itself.
            PlayTrack(AudioTrack.Read(path) ?? new AudioTrack(path, Path.GetFileNameWithoutExtension(path), null, null, null, null, 0, TimeSpan.Zero));
        }

        public void Next() => Move(1);

        public void Previous() => Move(-1);

        protected override void OnEndReached()
        {
            // Runs on the timer thread; after the last track, or when the current track is not in
            // the order, playback stops instead of wrapping.
            var index = _order.FindIndex(t => t.IsSameTrack(CurrentTrack));
            if (index >= 0 && index + 1 < _order.Count)
                ChangeTrack(_order[index + 1], false, true);
            else
                base.OnEndReached();
        }

        private void Move(int step)
        {
            // Does nothing while the order is empty.
            if (!_order.Any())
                return;
            var index = _order.FindIndex(t => t.IsSameTrack(CurrentTrack));
            // Wraps in both directions: with 5 tracks, index 4 plus 1 gives (5 + 5) % 5 = 0, and
            // index 0 minus 1 gives (−1 + 5) % 5 = 4; a current track outside the order goes to
            // index 0; playback resumes unless stopped, so a paused player starts playing.
            ChangeTrack(_order[((index < 0 ? 0 : index + step) + _order.Count) % _order.Count], step < 0, PlaybackStatus != PlaybackStatus.Stopped);
        }

        private void ChangeTrack(IAudioTrack track, bool isPrevious, bool play)
        {
            // Stopping first clears the previous track's end timer and moves the position to zero
            // before the new file opens.
            PlaybackStatus = PlaybackStatus.Stopped;
            CurrentTrack = track;
            Open((track as AudioTrack)?.FullPath);
            if (play)
                PlaybackStatus = PlaybackStatus.Playing;
            // Raised after the new track has started playing, when asked to play.
            TrackChanged?.Invoke(this, new MediaItemEventArgs(new AudioTrackMediaViewModel(track, this), isPrevious));
        }

        private List<IAudioTrack> Order(IAudioPlaylist playlist)
        {
            // A null playlist or null track list gives an empty order.
            var tracks = playlist?.Tracks?.ToList() ?? new List<IAudioTrack>();
            // Shuffles by sorting on one random key per track.
            return _shuffle ? tracks.OrderBy(_ => _random.Next()).ToList() : tracks;
        }

        private List<AudioTrack> ReadLibrary()
        {
            if (!Directory.Exists(_folder))
                return new List<AudioTrack>();
            // Scans all subfolders, keeps audio extensions, orders paths ordinally and drops files
            // whose tags cannot be read.
            return Directory.EnumerateFiles(_folder, "*", SearchOption.AllDirectories)
                            .Where(f => AudioExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                            .OrderBy(f => f, StringComparer.Ordinal)
                            .Select(AudioTrack.Read)
                            .Where(t => t != null)
                            .ToList();
        }

        private class AudioPlaylist : IAudioPlaylist
        {
            public AudioPlaylist(string name, IEnumerable<IAudioTrack> tracks)
            {
                Name = name;
                // The sequence is evaluated once here, so later library changes do not alter the
                // playlist.
                Tracks = tracks.ToArray();
            }

            public string Name { get; }

            public IAudioTrack[] Tracks { get; }
        }

        private class AudioTrack : IAudioTrack
        {
            public AudioTrack(string fullPath, string title, string album, string artist, string albumArtist, string genre, uint trackNumber, TimeSpan duration)
            {
                FullPath = fullPath;
                Title = title;
                Album = album;
                Artist = artist;
                // Falls back to the track artist when no album artist is tagged.
                AlbumArtist = albumArtist ?? artist;
                Genre = genre;
                TrackNumber = trackNumber;
                Duration = duration;
            }

            /// <summary>The track of an audio file, as its tags describe it; null when it can't be read.</summary>
            public static AudioTrack Read(string path)
            {
                try
                {
                    using var file = TagLib.File.Create(path);
                    var tag = file.Tag;
                    // The title falls back to the file name; the path is stored in full form,
                    // which IsSameTrack compares.
                    return new AudioTrack(Path.GetFullPath(path), string.IsNullOrEmpty(tag.Title) ? Path.GetFileNameWithoutExtension(path) : tag.Title,
                                          tag.Album, tag.FirstPerformer, tag.FirstAlbumArtist, tag.FirstGenre, tag.Track, file.Properties?.Duration ?? TimeSpan.Zero);
                }
                catch (Exception e) when (e is TagLib.UnsupportedFormatException || e is TagLib.CorruptFileException || e is IOException)
                {
                    return null;
                }
            }

            public string FullPath { get; }
            public string Title { get; }
            public string Album { get; }
            public string Artist { get; }
            public string AlbumArtist { get; }
            public string Genre { get; }
            public uint TrackNumber { get; }
            public TimeSpan Duration { get; }

            /// <summary>
            /// Tracks match by full path, compared ordinally, so two reads of the same file are the
            /// same track.
            /// </summary>
            public bool IsSameTrack(IAudioTrack other) => other is AudioTrack track && track.FullPath == FullPath;
        }
    }
}
