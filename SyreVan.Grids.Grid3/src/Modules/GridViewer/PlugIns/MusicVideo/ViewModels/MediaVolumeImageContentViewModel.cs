using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;
using CaptionAndImageCellContent = SyreVan.Grids.Storage.Grid3.Grids.CaptionAndImageCellContent;
using GridViewerLiveCellFabricationParameters =
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCellFabricationParameters;
using Symbols = SyreVan.Symbols;
using VolumeImageContentViewModel =
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech.VolumeImageContentViewModel;
using ICellCaptionAndImageContentViewModel =
	SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage.
	ICellCaptionAndImageContentViewModel;
using ISymbol = SyreVan.Symbols.ISymbol;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;

/// <summary>
/// Volume-style image cell with the music symbol that mirrors the plug-in core's Volume and Mute.
/// The constructor copies the current values and subscribes to the core's PropertyChanged. The
/// handler then copies whichever of the two changed, matched by property name. Create builds the
/// cell from the fabrication parameters and passes null content when there is no model.
/// </summary>
public class MediaVolumeImageContentViewModel : VolumeImageContentViewModel
{
	protected readonly MediaPlayerCoreViewModel _core;

	public override ISymbol SourceImage
	{
		// Builds a new LibrarySymbol on every read.
		get { return new Symbols.LibrarySymbol("[GRID3X]music.wmf"); }
	}

	public MediaVolumeImageContentViewModel(MusicVideoPlugIn plugIn,
	                                        CaptionAndImageCellContent captionAndImageContent)
		: base(captionAndImageContent)
	{
		// With a null plug-in, _core stays null, nothing is subscribed, and the handler never
		// runs.
		if (plugIn != null)
		{
			_core = plugIn.Core;
			AddDisposableEventHandler<PropertyChangedEventHandler>(
				h => _core.PropertyChanged += h,
				h => _core.PropertyChanged -= h,
				OnCorePropertyChanged);
			Volume = _core.Volume;
			Mute = _core.Mute;
		}
	}

	private void OnCorePropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Any other property name, including a null or empty one, updates neither value.
		if (e.PropertyName == "Volume")
		{
			Volume = _core.Volume;
		}
		else if (e.PropertyName == "Mute")
		{
			Mute = _core.Mute;
		}
	}

	public static ICellCaptionAndImageContentViewModel Create(MusicVideoPlugIn plugIn,
	                                                          GridViewerLiveCellFabricationParameters parameters)
	{
		return new MediaVolumeImageContentViewModel(plugIn, (parameters.Model?.CaptionAndImage));
	}
}
