/*
 * A cell that moves auto content forward or back to the start. Forward shows the translated "More"
 * caption with a next symbol, and Reset shows "Back" with a start symbol. Any other direction uses
 * the given index caption and no symbol. Its command comes from the plug-in cell type registered
 * for the auto content type, and the command carries this cell's direction.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
	public class AutoContentPageNavigatorCellContent : AutoContentNavigatorCellContent
	{
		private readonly AutoContentPageDirection _direction;

		public AutoContentPageDirection Direction
		{
			get { return _direction; }
		}

		public AutoContentPageNavigatorCellContent(AutoContentPageDirection direction, string indexCaption = null)
			: base(GetCaption(direction, indexCaption), GetSymbol(direction))
		{
			_direction = direction;
		}

		public override IEnumerable<Command> GetCommands(string autoContentType)
		{
			// Searches every plug-in for auto content cell types whose subtype equals the given
			// type. Single throws if there are none or more than one.
			var pageCommandDefinition = GridApp.PlugInDefinitions
				.SelectMany(p => p.AutoContentCellTypes)
				.Select(a => a.Info)
				.Where(i => i.CellSubType == autoContentType)
				.Single().PageCommandDefinition;

			// A cell type with no page command gives an empty sequence.
			if (pageCommandDefinition != null)
			{
				var command = new Command(pageCommandDefinition);
				AutoContentPageCommandDefinition.SetPageDirection(command.Parameters, _direction);
				yield return command;
			}
		}

		private static string GetCaption(AutoContentPageDirection direction, string indexCaption)
		{
			if (direction == AutoContentPageDirection.Forward)
			{
				return StringTranslator.T("More", "Auto Content");
			}
			if (direction == AutoContentPageDirection.Reset)
			{
				return StringTranslator.T("Back", "Auto Content");
			}
			return indexCaption;
		}

		private static ISymbol GetSymbol(AutoContentPageDirection direction)
		{
			if (direction == AutoContentPageDirection.Forward)
			{
				return new LibrarySymbol("[GRID3X]autocells_next.wmf");
			}
			if (direction == AutoContentPageDirection.Reset)
			{
				return new LibrarySymbol("[GRID3X]autocells_start.wmf");
			}
			return null;
		}
	}
}
