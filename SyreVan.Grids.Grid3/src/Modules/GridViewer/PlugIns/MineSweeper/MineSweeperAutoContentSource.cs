/*
 * Fills an auto-content area with the minesweeper board. GetItems asks the supplied delegate for
 * the board on every call and wraps each of its spaces in a MineSweeperCellContent. GetCommands
 * gives each cell whose space is not yet revealed a sweep command carrying its X and Y. Each cell
 * content listens to its space's VisibilityChanged event and recomputes its image, so sweeping
 * changes what the grid shows without refilling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoContentSource =
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent.AutoContentSource;
using AutoContentInfoDefinitionBase =
	SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells.AutoContentInfoDefinitionBase;
using MineSweeperAutoContentInfo =
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.AutoContentCells.MineSweeperAutoContentInfo;
using Board = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model.Board<
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model.SeaSpace>;
using SeaSpace = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model.SeaSpace;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

public class MineSweeperAutoContentSource : AutoContentSource
{
	/// <summary>
	/// Called on every GetItems rather than holding a board, so the source always reads whichever
	/// board the delegate currently returns.
	/// </summary>
	private readonly Func<Board> _getBoard;

	/// <summary>
	/// The index is ignored; every sample cell has the same "Mine" caption and mine symbol.
	/// </summary>
	public static CellContentBase CreateSampleContent(int index)
	{
		return new CellContent("Mine", MineSweeperConstants.Symbols.Mine);
	}

	internal MineSweeperAutoContentSource(Func<Board> getBoard)
	{
		_getBoard = getBoard;
	}

	public override AutoContentInfoDefinitionBase CellInfo
	{
		get { return MineSweeperAutoContentInfo.Instance; }
	}

	public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
	{
		optionalLastPageItem = null;
		return _getBoard().Select(s => new MineSweeperCellContent(s));
	}

	public override bool IsAutomaticMoreEnabled
	{
		get { return false; }
	}

	public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
	{
		// Direct cast, so content that did not come from GetItems throws InvalidCastException.
		var mineSweeperCell = (MineSweeperCellContent) cellContent;

		// Hidden and flagged spaces both get a sweep command. A revealed space yields nothing, so
		// its command sequence is empty.
		if (mineSweeperCell.SeaSpace.Visibility != Model.Visibility.Revealed)
		{
			var command = new Command(SweepCommandDefinition.Instance);
			SweepCommandDefinition.SetX(command.Parameters, mineSweeperCell.SeaSpace.X);
			SweepCommandDefinition.SetY(command.Parameters, mineSweeperCell.SeaSpace.Y);
			yield return command;
		}
	}
}

internal class MineSweeperCellContent : CellContent
{
	private readonly SeaSpace _seaSpace;

	public SeaSpace SeaSpace
	{
		get { return _seaSpace; }
	}

	internal MineSweeperCellContent(SeaSpace seaSpace)
		: base(null, null)
	{
		_seaSpace = seaSpace;
		// Each visibility change reruns SetImage, so the cell follows the space as it is flagged
		// or swept.
		AddDisposableEventHandler(
			h => _seaSpace.VisibilityChanged += h,
			h => _seaSpace.VisibilityChanged -= h,
			(sender, args) => { SetImage(); });
		// Sets the starting image now, because the handler only runs on later changes.
		SetImage();
	}

	private void SetImage()
	{
		// A Visibility value that is not listed here leaves Image as it was.
		switch (_seaSpace.Visibility)
		{
			case Model.Visibility.Hidden:
				Image = MineSweeperConstants.Symbols.Question;
				break;

			case Model.Visibility.Flagged:
				Image = MineSweeperConstants.Symbols.Flag;
				break;

			case Model.Visibility.Revealed:
				// Once a space is revealed, a mine shows the mine symbol and a space with no
				// neighbouring mines shows no image. Otherwise the count picks the symbol, so 3
				// neighbours gives GetNumberSymbol(3).
				if (_seaSpace.IsMine)
				{
					Image = MineSweeperConstants.Symbols.Mine;
				}
				else if (_seaSpace.NeighbouringMines == 0)
				{
					Image = null;
				}
				else
				{
					Image = MineSweeperConstants.Symbols.GetNumberSymbol(_seaSpace.NeighbouringMines);
				}

				break;
		}
	}
}
