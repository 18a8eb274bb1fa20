/*
 * Gathers the string identifiers used by the Music/Video plug-in, its live and auto content cells
 * and its commands, plus four shared library symbols for artist, album, playlist and genre
 * content. The command IDs are internal, so only code in this assembly can reference them, as the
 * volume-down and fast-forward definitions do in their ID properties.
 */
using SyreVan.Symbols;


namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer
{
    /// <summary>
    /// Defines string constants for Music/Video cells, their commands, and historical positions of parameters, variables and labels.
    /// There's one constant for each command definition within the Music/Video space calls, but not necessarily related live/autocontent cells.
    /// </summary>
    public static class MusicVideoConstants
    {
        /// <summary>
        /// The plug-in ID, the player live cell ID and the auto content cell ID all hold the same
        /// value, "MusicVideo", which PlayerLiveCellInfo also returns as a literal from
        /// CellSubType.
        /// </summary>
        public const string MusicVideoPlugInID = "MusicVideo";
        public const string MusicVideoLiveCellID = MusicVideoPlugInID;
        /// <summary>
        /// These two values are repeated as literals in the CellSubType of the play/pause and
        /// volume live cells, so a change here must be matched there.
        /// </summary>
        public const string MusicVideoPlayPauseLiveCellID = "MusicVideo.PlayPause";
        public const string MusicVideoVolumeLiveCellID = "MusicVideo.Volume";
        public const string MusicVideoAutoContentCellID = "MusicVideo";

        internal const string MoreMusicVideosCommandId = "MusicVideo.MoreMusicVideos";
        /// <summary>
        /// Holds the same string as MusicVideoVolumeLiveCellID.
        /// </summary>
        internal const string MediaVolumeCommandId = "MusicVideo.Volume";
        internal const string SetVolumeCommandId = "MusicVideo.SetVolume";
        internal const string VolumeDownCommandId = "MusicVideo.VolumeDown";
        internal const string VolumeUpCommandId = "MusicVideo.Volumeup";
        internal const string MuteCommandId = "MusicVideo.Mute";
        internal const string PlayCommandId = "MusicVideo.Play";
        internal const string StopCommandId = "MusicVideo.Stop";
        internal const string ShuffleCommandId = "MusicVideo.Shuffle";
        internal const string NextCommandId = "MusicVideo.Next";
        internal const string PreviousCommandId = "MusicVideo.Previous";
        internal const string FastForwardCommandId = "MusicVideo.FastForward";
        internal const string FastReverseCommandId = "MusicVideo.FastReverse";
        internal const string ListAlbumsCommandId = "MusicVideo.ListAlbums";
        internal const string ListArtistsCommandId = "MusicVideo.ListArtists";
        internal const string ListGenresCommandId = "MusicVideo.ListGenres";
        internal const string ListPlaylistsCommandId = "MusicVideo.ListPlaylists";
        internal const string ListAllMusicCommandId = "MusicVideo.ListAllMusic";
        internal const string ListVideosCommandId = "MusicVideo.ListVideos";
        internal const string OpenVideoFileCommandId = "MusicVideo.OpenVideoFile";
        internal const string OpenMusicFileCommandId = "MusicVideo.OpenMusicFile";
        internal const string SetVideoFolderCommandId = "MusicVideo.SetVideoFolder";
        internal const string StoreAsAttachmentCommandId = "MusicVideo.StoreAsAttachmentCommandId";

        /// <summary>
        /// Created once by the class's static initializer and shared by every reader, unlike
        /// PlayerLiveCellInfo.Image, which builds a new symbol on each read with the same [GRID3X]
        /// prefix.
        /// </summary>
        public static readonly ISymbol ArtistSymbol = new LibrarySymbol("[GRID3X]contact.wmf");
        public static readonly ISymbol AlbumSymbol = new LibrarySymbol("[GRID3X]dvd.wmf");
        public static readonly ISymbol PlaylistSymbol = new LibrarySymbol("[GRID3X]playlist.wmf");
        public static readonly ISymbol GenreSymbol = new LibrarySymbol("[GRID3X]guitar.wmf");
    }
}
