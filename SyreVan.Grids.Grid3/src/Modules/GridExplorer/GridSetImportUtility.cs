/*
 * Reports the outcome of adding grid sets with a notification naming either the count or the
 * single grid set, and on success it also raises GridSetImported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
	public static class GridSetImportUtility
	{
		public static event EventHandler<ValueEventArgs<string>> GridSetImported;

		public static void NotifyOfGridSetImports(IEnumerable<string> gridSetNames, bool success)
		{
			// An empty sequence produces neither a message nor the event; the sequence is
			// enumerated several times, so each pass must yield the same items.
			if (!gridSetNames.Any())
				return;

			string message;

			if (gridSetNames.Count() > 1)
				message = string.Format(success ? StringTranslator.T("Added {0} grid sets", "Grid Explorer") : StringTranslator.T("Failed to add {0} grid sets", "Grid Explorer"), gridSetNames.Count());
			else
				message = string.Format(success ? StringTranslator.T("Added {0}", "Grid Explorer") : StringTranslator.T("Failed to add {0}", "Grid Explorer"), Path.GetFileNameWithoutExtension(gridSetNames.First()));

			// Only the last name is sent, exactly as passed in, with its extension kept.
			if (success)
				GridSetImported?.Invoke(null, new ValueEventArgs<string>(gridSetNames.Last()));

			Notification.Enqueue(message, new LibrarySymbol("[GRID3X]gridexplorer.wmf"), Colors.DarkGray);
		}
	}
}
