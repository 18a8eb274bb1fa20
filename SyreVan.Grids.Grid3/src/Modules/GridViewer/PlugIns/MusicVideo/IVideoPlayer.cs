/*
 * Adds video to the media contract: a set-only Volume, a byte-array thumbnail for a file path, and
 * PlayFile with an option to pause on the first frame.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo
{
  public interface IVideoPlayer : IMediaPlayer
  {
    int Volume { set; }

    byte[] ThumbnailFile(string path);
    void PlayFile(string path, bool pauseFirstFrame);
  }
}
