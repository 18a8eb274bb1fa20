/*
 * Five playback states; Stopped is 0, so default(PlaybackStatus) reads as stopped.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels
{
  public enum PlaybackStatus
  {
    Stopped,
    Playing,
    Paused,
    FastForward,
    FastReverse
  }
}
