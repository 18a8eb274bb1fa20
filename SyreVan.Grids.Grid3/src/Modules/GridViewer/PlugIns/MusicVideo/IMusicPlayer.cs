/*
 * Extends the media contract for a music library. String queries list item names and albums, and
 * the getters return IAudioPlaylist objects that SetPlaylist accepts. PlayTrack, PlayFile, Next
 * and Previous drive playback, and TrackChanged announces track moves.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Environment;
using SyreVan.Grids.Grid3.Framework.Media;
using SyreVan.Grids.Grid3.Framework.Media.CMIMS.ModelObjects;
using System.Windows.Forms;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;
using SyreVan.Grids.Storage.Grid3.Audio;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo
{
  public interface IMusicPlayer : IMediaPlayer
  {
    event EventHandler<MediaItemEventArgs> TrackChanged;

    bool IsAvailable { get; }
    bool Shuffle { get; set; }
    /// <summary>
    /// Volume here can be read and written, while IVideoPlayer declares its Volume as set-only.
    /// </summary>
    int Volume { get; set; }
    TimeSpan MediaPosition { get; set; }

    IEnumerable<string> GetItems(string type);
    IEnumerable<string> GetAlbums(string artist);

    IAudioPlaylist AllTracks { get; }
    IAudioPlaylist GetGenre(string genre);
    IAudioPlaylist GetAlbum(string album);
    /// <summary>
    /// The listed playlists have the same IAudioPlaylist type that SetPlaylist takes, so any of
    /// them can be passed straight to it.
    /// </summary>
    IEnumerable<IAudioPlaylist> GetPlaylists();
    string GetAlbumArt(string album);

    void SetPlaylist(IAudioPlaylist playlist, bool ignoreTrackChanges);
    void PlayTrack(IAudioTrack track);
    void PlayFile(string path);

    void Next();
    void Previous();
  }
}
