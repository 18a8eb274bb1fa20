/*
 * Describes a parameterless command that switches to the next keyboard language; it may
 * auto-repeat and accepts either a computer control or a web browser grid.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class NextKeyboardLanguageCommandDefinition: CommandDefinition
	{
		private static NextKeyboardLanguageCommandDefinition _instance;
		public static NextKeyboardLanguageCommandDefinition Instance => _instance ??= new NextKeyboardLanguageCommandDefinition();

		private NextKeyboardLanguageCommandDefinition()
		{
		}

		public override string ID => "ComputerControl.NextKeyboard";
		public override string DisplayName => "Next keyboard language".T("Computer Control");
		public override string DisplayShortDescription => "Change to the next keyboard language.".T("Computer Control Short Descriptions");
		public override string DisplayDescription => "Change to the next keyboard language.  This command is used on computers with more than one keyboard language.".T("Computer Control Descriptions");
		public override bool IsValidAutoRepeatCommand => true;
		public override CommandRequirement Requirement => CommandRequirement.ComputerControlOrWebBrowserGrid;
		public override CommandCategory Category => CommandCategories.ComputerControlKeyboard;
		/// <summary>
		/// Sorts at 10, just after the set-language command at 9 within the same keyboard category.
		/// </summary>
		public override int SortIndex => 10;

		/// <summary>
		/// Returns the blocking execution type, as the set-language command does, whereas the key
		/// and mouse commands shown here return the non-blocking one.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationBlocking;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "keyboard_next.wmf";
		}
	}
}
