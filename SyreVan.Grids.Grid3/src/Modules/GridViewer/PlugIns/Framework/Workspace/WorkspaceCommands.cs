/*
 * Gathers the workspace plug-in's command definitions into one fixed list and hands it out as an
 * enumerable. The list covers text insertion, deletion, speech, clearing, clipboard, caret
 * movement, selection, dictionary edits, random phrases, word search and undo. It also includes a
 * grammar command and two clock commands taken from other plug-in namespaces. The list is built
 * once when the class initializes and needs no call order or setup from callers.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace {
	using System.Collections.Generic;
	using CommandDefinition = Storage.Grid3.Common.CommandDefinition;

	/// <summary>
	/// Being static, the class holds one shared list for the whole process rather than one per
	/// viewer or workspace.
	/// </summary>
	internal static class WorkspaceCommands {
		/// <summary>
		/// Each of the 39 entries is the static Instance member of its definition type, so the
		/// array refers to those existing objects rather than creating new ones. Readonly fixes
		/// only the array reference, not its elements. Entries are enumerated in the order written
		/// here.
		/// </summary>
		private static readonly CommandDefinition[] _commandDefinitions = {
			Storage.PlugIns.Framework.Workspace.InsertTextCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.InsertCellTextCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.InsertLetterCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.InsertNumberCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.InsertPunctuationCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.InsertSpaceCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.InsertEnterCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.InsertAutoContentCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.DeleteWordCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.DeleteLetterCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.DeleteSpaceCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.SpeakCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.ClearCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.CopyToClipboardCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.PasteFromClipboardCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MovePreviousLetterCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MovePreviousWordCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MovePreviousLineCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MovePreviousSentenceCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MovePreviousParagraphCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveNextLetterCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveNextWordCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveNextLineCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveNextSentenceCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveNextParagraphCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveStartCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveEndCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveLineStartCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.MoveLineEndCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.SelectAllCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.SelectTextCommandDefinition.Instance,
			Storage.PlugIns.Grammar.VerbMorphologyCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.AddToDictionaryCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.RemoveFromDictionaryCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.TypeRandomPhraseCommandDefinition.Instance,
			Storage.PlugIns.Clock.WriteTimeCommandDefinition.Instance,
			Storage.PlugIns.Clock.WriteDateCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.FindWordCommandDefinition.Instance,
			Storage.PlugIns.Framework.Workspace.UndoWorkspaceEditCommandDefinition.Instance,
		};

		/// <summary>
		/// Exposes the list as IEnumerable so callers get iteration only, without the array's
		/// indexing or length.
		/// </summary>
		internal static IEnumerable<CommandDefinition> Definitions {
			// Returns the stored array itself rather than a copy, so every caller sees the same
			// instances in the same order.
			get { return _commandDefinitions; }
		}
	}
}
