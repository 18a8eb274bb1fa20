/*
 * Base for indicator commands that are hidden from the command browser. They have no display texts
 * and no symbol references, and are placed in the Grid3 category. By default they wait for earlier
 * commands to complete, and this is the only member subclasses may change.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
	public abstract class AutoContentIndicatorCommandDefinition : IndicatorCommandDefinition
	{
		public sealed override string DisplayName
		{
			get { return null; }
		}

		public sealed override string DisplayShortDescription
		{
			get { return null; }
		}

		public sealed override string DisplayDescription
		{
			get { return null; }
		}

		public sealed override CommandCategory Category
		{
			get { return CommandCategories.Grid3; }
		}

		public sealed override bool IsDisplayedInBrowser
		{
			get { return false; }
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.WaitForPreviousToComplete;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			return Enumerable.Empty<string>();
		}
	}
}
