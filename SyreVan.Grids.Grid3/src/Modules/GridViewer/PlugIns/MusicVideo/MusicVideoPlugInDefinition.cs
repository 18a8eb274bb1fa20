/*
 * Registers the music and video plug-in. It maps three live cells (player, volume, play/pause) to
 * their view-model factories, maps one auto-content cell to its sample-content factory, and
 * installs a MusicVideoCommandHandler. CreatePlugIn makes a new MusicVideoPlugIn for each grid
 * viewer without using the stored state. AvailablePlugInSet reports the Desktop and LorreRa sets
 * combined.
 */
using PlugInDefinition = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.PlugInDefinitionBase<
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.MusicVideoPlugIn>;
using IPlugIn = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.IPlugIn;
using ViewModels = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;
using PlayerLiveCellInfo = SyreVan.Grids.Storage.PlugIns.MediaPlayer.PlayerLiveCellInfo;
using VolumeLiveCellInfo = SyreVan.Grids.Storage.PlugIns.MediaPlayer.VolumeLiveCellInfo;
using PlayPauseLiveCellInfo = SyreVan.Grids.Storage.PlugIns.MediaPlayer.PlayPauseLiveCellInfo;
using MusicAndVideoAutoContentInfo = SyreVan.Grids.Storage.PlugIns.MediaPlayer.AutoContentCells.MusicAndVideoAutoContentInfo;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo;

public class MusicVideoPlugInDefinition : PlugInDefinition
{
	/// <summary>
	/// The two flags are combined with a bitwise OR, and AvailablePlugInSet returns the result
	/// unchanged.
	/// </summary>
	internal const EnabledPlugInSet _availablePlugInSet = EnabledPlugInSet.Desktop | EnabledPlugInSet.LorreRa;

	public MusicVideoPlugInDefinition()
	{
		// Each factory takes the plug-in and the fabrication parameters. The same static Create
		// methods are also how the view-model files build their cells.
		RegisterLiveCell(PlayerLiveCellInfo.Instance,
			ViewModels.AudioTrackMediaViewModel.Create);
		RegisterLiveCell(VolumeLiveCellInfo.Instance,
			ViewModels.MediaVolumeImageContentViewModel.Create);
		RegisterLiveCell(PlayPauseLiveCellInfo.Instance,
			ViewModels.PlayPauseImageContentViewModel.Create);
		RegisterAutoContentCell(MusicAndVideoAutoContentInfo.Instance,
			MusicVideoAutoContentSource.CreateSampleContent);
		CommandHandler = new MusicVideoCommandHandler(this);
	}

	public override string ID
	{
		get { return "MusicVideo"; }
	}

	public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
	{
		return new MusicVideoPlugIn(this, gridViewer);
	}

	public override EnabledPlugInSet AvailablePlugInSet
	{
		get { return _availablePlugInSet; }
	}
}
