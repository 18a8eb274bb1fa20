/*
 * Play/pause image cell for the music and video plug-in. It counts as playing when either player
 * reports Playing. Any playback status change on either player raises a change for "Symbol" so the
 * image is re-read. Without a plug-in it subscribes to nothing and IsPlaying is false.
 */
using System;
using SyreVan.ComponentModel;
using CaptionAndImageCellContent = SyreVan.Grids.Storage.Grid3.Grids.CaptionAndImageCellContent;
using ICellCaptionAndImageContentViewModel =
	SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage.
	ICellCaptionAndImageContentViewModel;
using GridViewerLiveCellFabricationParameters =
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCellFabricationParameters;
using PlayPauseImageContentViewModelBase =
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells.PlayPauseImageContentViewModelBase;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;

public class PlayPauseImageContentViewModel : PlayPauseImageContentViewModelBase
{
	private readonly MusicVideoPlugIn _plugIn;

	protected override bool IsPlaying
	{
		get
		{
			// The null check comes first, so a cell built without a plug-in reads as paused
			// instead of throwing.
			return _plugIn != null &&
			       ((_plugIn.MusicPlayer.PlaybackStatus == PlaybackStatus.Playing) ||
			        (_plugIn.VideoPlayer.PlaybackStatus == PlaybackStatus.Playing));
		}
	}

	internal PlayPauseImageContentViewModel(MusicVideoPlugIn plugIn,
	                                        CaptionAndImageCellContent captionAndImageContent)
		: base(captionAndImageContent)
	{
		if (plugIn != null)
		{
			_plugIn = plugIn;
			AddDisposableEventHandler<EventHandler<ValueEventArgs<PlaybackStatus>>>(
				h => _plugIn.MusicPlayer.PlaybackStatusChanged += h,
				h => _plugIn.MusicPlayer.PlaybackStatusChanged -= h,
				OnIsPlaybackStatusChangedChanged);
			AddDisposableEventHandler<EventHandler<ValueEventArgs<PlaybackStatus>>>(
				h => _plugIn.VideoPlayer.PlaybackStatusChanged += h,
				h => _plugIn.VideoPlayer.PlaybackStatusChanged -= h,
				OnIsPlaybackStatusChangedChanged);
		}
	}

	private void OnIsPlaybackStatusChangedChanged(object sender, ValueEventArgs<PlaybackStatus> e)
	{
		// The event's value is ignored and IsPlaying is re-read from both players. So if one
		// player stops while the other is still playing, the cell still shows playing.
		NotifyOfPropertyChange("Symbol");
	}

	public static ICellCaptionAndImageContentViewModel Create(MusicVideoPlugIn plugIn,
	                                                          GridViewerLiveCellFabricationParameters
		                                                          parameters)
	{
		return new PlayPauseImageContentViewModel(plugIn, (parameters.Model?.CaptionAndImage));
	}
}
