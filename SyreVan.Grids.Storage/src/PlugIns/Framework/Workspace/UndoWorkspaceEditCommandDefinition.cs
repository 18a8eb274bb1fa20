/*
 * Defines the singleton command that undoes the most recent change to the writing area, with
 * undo.wmf as its only symbol.
 */
using System.Collections.Generic;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
	public class UndoWorkspaceEditCommandDefinition : CommandDefinition
	{
		private static UndoWorkspaceEditCommandDefinition _instance;
		public static UndoWorkspaceEditCommandDefinition Instance => _instance ?? (_instance = new UndoWorkspaceEditCommandDefinition());

		private UndoWorkspaceEditCommandDefinition()
		{
		}

		public override string ID => "Action.UndoWorkspaceEdit";

		public override string DisplayName => StringTranslator.T("Undo writing", "Workspace");

		public override string DisplayDescription => StringTranslator.T("Undo the most recent change to the writing area", "Workspace");

		public override string DisplayShortDescription => StringTranslator.T("Undo the most recent change to the writing area", "Workspace");

		public override CommandCategory Category => CommandCategories.WorkspaceActions;

		/// <summary>
		/// Runs as a synchronous, single-activation, non-blocking command, the same as the other
		/// workspace actions here.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

		/// <summary>
		/// Left overridable, unlike the sealed symbol references in the other commands here.
		/// </summary>
		protected override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "undo.wmf";
		}

		/// <summary>
		/// Marks the command as requiring a writing grid; it is the only definition among these
		/// files that sets a requirement.
		/// </summary>
		public override CommandRequirement Requirement => CommandRequirement.WritingGrid;
	}
}
