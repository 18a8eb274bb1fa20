/*
 * Holds the volume and mute shared by the plug-in. Reads come from the music player only. Writes
 * go to both the music and video players and then raise a change notification under the property's
 * name, which volume cells listen for.
 */
using ViewModelBase = SyreVan.ComponentModel.ViewModelBase;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;

public class MediaPlayerCoreViewModel : ViewModelBase
{
	private readonly MusicVideoPlugIn _plugIn;

	public int Volume
	{
		get { return _plugIn.MusicPlayer.Volume; }
		set
		{
			_plugIn.MusicPlayer.Volume = value;
			_plugIn.VideoPlayer.Volume = value;
			NotifyOfPropertyChange("Volume");
		}
	}

	public bool Mute
	{
		get { return _plugIn.MusicPlayer.Mute; }
		set
		{
			_plugIn.MusicPlayer.Mute = value;
			_plugIn.VideoPlayer.Mute = value;
			NotifyOfPropertyChange("Mute");
		}
	}

	public MediaPlayerCoreViewModel(MusicVideoPlugIn plugIn)
	{
		_plugIn = plugIn;
	}
}
