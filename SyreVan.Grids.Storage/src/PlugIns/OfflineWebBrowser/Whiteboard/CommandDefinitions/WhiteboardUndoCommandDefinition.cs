/*
 * Describes the whiteboard undo command for Grid 3's command system. One shared instance reports
 * the command's ID, category, translated texts and symbol, and GetJavaScriptCommand gives the
 * fixed script call that the whiteboard page runs to undo its last action. The command takes no
 * parameters and marks itself as valid for auto-repeat.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions
{
	/// <summary>
	/// <c>OfflineWebBrowser.Undo</c> command
	/// </summary>
	public class WhiteboardUndoCommandDefinition : CommandDefinition
	{
		/// <summary>
		/// Backing field for Instance; it stays null until Instance is first read.
		/// </summary>
		private static WhiteboardUndoCommandDefinition _instance;
		public static WhiteboardUndoCommandDefinition Instance
		{
			// Created on the first read and reused after that; because the constructor is private,
			// this is the only way to get the command.
			get { return _instance ?? (_instance = new WhiteboardUndoCommandDefinition()); }
		}

		public override CommandRequirement Requirement
		{
			get { return CommandRequirement.NonComputerControlGrid; }
		}

		public override string ID
		{
			get { return "OfflineWebBrowser.Undo"; }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Whiteboard; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Undo", "General"); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T("Undo the last whiteboard action.", "General"); }
		}

		public override string DisplayDescription
		{
			// Returns the short description, so both places show the same translated sentence.
			get { return DisplayShortDescription; }
		}

		public static string GetJavaScriptCommand()
		{
			// Takes no parameters, so every call returns the same script text.
			return "GridCommands.Whiteboard.Home.Undo()";
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			// The language argument is not used, so every language gets this one symbol path.
			yield return @"accessible apps\wb_undo.emf";
		}

		public override bool IsValidAutoRepeatCommand
		{
			get { return true; }
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			// Has to be non-blocking, and specifically NOT blocking, as the command is blocking in
			// the HTML/JavaScript code, and a normal blocking command execution here would hang Grid 3's
			// command execution engine.
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		private WhiteboardUndoCommandDefinition()
		{
		}
	}
}
