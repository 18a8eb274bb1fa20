/*
 * Carries a video file path for a media item and exposes the plug-in's video player. The player is
 * fetched from the plug-in on each read rather than stored.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels
{
	public class VideoMediaViewModel : MediaItemViewModel
	{
		private readonly MusicVideoPlugIn _plugIn;

		public IVideoPlayer VideoPlayer
		{
			get { return _plugIn.VideoPlayer; }
		}

		public string VideoPath { get; private set; }

		public VideoMediaViewModel(MusicVideoPlugIn plugIn, string videoPath)
		{
			_plugIn = plugIn;
			VideoPath = videoPath;
		}
	}
}
