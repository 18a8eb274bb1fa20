/*
 * Declares the contract that both IMusicPlayer and IVideoPlayer build on. It offers a readable and
 * writable PlaybackStatus with a change event, a Mute switch, and disposal through IDisposable.
 */
using System;
using SyreVan.Grids.Grid3.Framework.Audio.Music;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Storage.Grid3.Audio;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.Music;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.OS.MediaPlayers;
using SyreVan.Utility;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo
{
  public interface IMediaPlayer : IDisposable
  {
    /// <summary>
    /// Each raise carries a PlaybackStatus value in ValueEventArgs, so a handler has the status
    /// without reading the property back.
    /// </summary>
    event EventHandler<ValueEventArgs<PlaybackStatus>> PlaybackStatusChanged;
    PlaybackStatus PlaybackStatus { get; set; }
    bool Mute { get; set; }
  }
}
