/*
 * Describes a command that switches the keyboard to one chosen layout, identified by an integer
 * layout id held in the cell's ParameterDictionary. GetKeyboardLayoutId and SetKeyboardLayoutId
 * read and write that value under the same private key that ParameterDefinitions declares, with a
 * default of 0.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class SetKeyboardLanguageCommandDefinition: CommandDefinition
	{
		private static SetKeyboardLanguageCommandDefinition _instance;
		public static SetKeyboardLanguageCommandDefinition Instance => _instance ??= new SetKeyboardLanguageCommandDefinition();

		private const string KeyboardLayoutIdParameterKey = "keyboardlayoutid";

		private SetKeyboardLanguageCommandDefinition()
		{
		}

        public override string ID => "ComputerControl.SetKeyboard";
		public override string DisplayName => "Set keyboard language".T("Computer Control");
		public override string DisplayShortDescription => "Set the language of your keyboard.".T("Computer Control Short Descriptions");
		public override string DisplayDescription => "Set the language of your keyboard.  This is used on computers with more than one keyboard language.".T("Computer Control Descriptions");
		/// <summary>
		/// Does not override IsValidAutoRepeatCommand, unlike the next-language command, which sets
		/// it to true.
		/// </summary>
		public override CommandRequirement Requirement => CommandRequirement.ComputerControlOrWebBrowserGrid;
		public override CommandCategory Category => CommandCategories.ComputerControlKeyboard;
		public override int SortIndex => 9;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			// Blocking, as for the next-language command.
			return CommandExecutionType.SynchronousSingleActivationBlocking;
		}

		/// <summary>
		/// Casts the stored value straight to int, relying on it having been stored as an int by
		/// SetKeyboardLayoutId or by the IntParameterDefinition default.
		/// </summary>
		public static int GetKeyboardLayoutId(ParameterDictionary parameters)
		{
			return (int) parameters[KeyboardLayoutIdParameterKey].Value;
		}

		public static void SetKeyboardLayoutId(ParameterDictionary parameters, int value)
		{
			parameters[KeyboardLayoutIdParameterKey].Value = value;
		}

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(KeyboardLayoutIdParameterKey, 0);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "keyboard_language.wmf";
        }
    }
}
