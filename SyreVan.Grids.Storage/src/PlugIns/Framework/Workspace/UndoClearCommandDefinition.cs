/*
 * Defines the singleton command that undoes a clear of the writing area, run as a synchronous,
 * single-activation, non-blocking command.
 */
using System.Collections.Generic;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
	public class UndoClearCommandDefinition : CommandDefinition
	{
		private static UndoClearCommandDefinition _instance;
		public static UndoClearCommandDefinition Instance => _instance ?? (_instance = new UndoClearCommandDefinition());

		public override string ID => "Action.UndoClear";

		public override string DisplayName => StringTranslator.T("Undo clear", "Workspace");

		public override string DisplayShortDescription => StringTranslator.T("Undo clearing the writing area.", "Workspace");

		public override string DisplayDescription => StringTranslator.T("Undo clearing the writing area.", "Workspace");

		public override CommandCategory Category => CommandCategories.WorkspaceActions;

		/// <summary>
		/// Fixed sort position among workspace actions; TypeRandomPhrase uses 11 and Speak uses 2.
		/// </summary>
		public override int SortIndex => 14;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "clear_off.wmf";
		}

		/// <summary>
		/// Overrides the display flag to false, the only command in these files that turns it off,
		/// so this command stays out of the browser.
		/// </summary>
		public override bool IsDisplayedInBrowser => false;

		private UndoClearCommandDefinition()
		{
		}
	}
}
