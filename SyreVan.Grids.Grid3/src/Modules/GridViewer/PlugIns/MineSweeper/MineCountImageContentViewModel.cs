/*
 * Shows the mine symbol as a volume-style image cell whose Volume follows the plug-in's mine
 * count. The constructor subscribes to MineCountChanged before copying the current MineCount, so
 * later changes carry the new value across.
 */
using System;
using SyreVan.ComponentModel;
using CaptionAndImageCellContent = SyreVan.Grids.Storage.Grid3.Grids.CaptionAndImageCellContent;
using VolumeImageContentViewModel =
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech.VolumeImageContentViewModel;
using ISymbol = SyreVan.Symbols.ISymbol;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

public class MineCountImageContentViewModel : VolumeImageContentViewModel
{
	public override ISymbol SourceImage
	{
		get { return MineSweeperConstants.Symbols.Mine; }
	}

	public MineCountImageContentViewModel(MineSweeperPlugIn plugIn,
	                                      CaptionAndImageCellContent captionAndImageContent)
		: base(captionAndImageContent)
	{
		// With a null plug-in nothing is subscribed and Volume keeps the base class default.
		if (plugIn != null)
		{
			AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<int>>>(
				h => plugIn.MineCountChanged += h,
				h => plugIn.MineCountChanged -= h,
				OnMineCountChanged);
			Volume = plugIn.MineCount;
		}
	}

	private void OnMineCountChanged(object sender, ValueChangedEventArgs<int> e)
	{
		Volume = e.NewValue;
	}
}
