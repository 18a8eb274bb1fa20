/*
 * Defines a hidden verb command that sets verb cells to the root form, with no parameters or
 * helpers of its own. Its lazily created single instance gives the ID, translated texts, the Verbs
 * category, one symbol and a constant execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
	public class SetVerbRootCommandDefinition : CommandDefinition
	{
		private static SetVerbRootCommandDefinition _instance;
		public static SetVerbRootCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new SetVerbRootCommandDefinition()); }
		}
		
		public override bool IsDisplayedInBrowser
		{
			get { return false; }
		}

		public override string ID
		{
			get { return "Verbs.SetRoot"; }
		}

		public override string DisplayName
		{
			get { return "Root".T("Verbs"); }
		}

		public override string DisplayShortDescription
		{
			get { return "Set verb cells to the root form of the verb.".T("Verbs"); }
		}

		public override string DisplayDescription
		{
			get { return "Set verb cells to the root verb form of the verb.\n\nThis will also restrict the suggestions from the Suggest Verbs command.".T("Verbs"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Verbs; }
		}

		/// <summary>
		/// The same root symbol also appears in the list of SetVerbCellStateCommandDefinition.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "verb-root.wmf";
		}
		     
		private SetVerbRootCommandDefinition()
		{
		}
		
		/// <summary>
		/// Ignores its parameters and returns a fixed type.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
