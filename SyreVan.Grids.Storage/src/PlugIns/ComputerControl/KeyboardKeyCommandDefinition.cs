/*
 * Describes a command that types one character given as a string, in contrast to the advanced
 * command that sends raw key codes. Its only parameter, the key string, is stored in a
 * ParameterDictionary under a private key that GetKeyString, SetKeyString and ParameterDefinitions
 * all share.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class KeyboardKeyCommandDefinition: CommandDefinition
	{
        private static KeyboardKeyCommandDefinition _instance;
		public static KeyboardKeyCommandDefinition Instance => (_instance ??= new KeyboardKeyCommandDefinition());

		private const string KeyStringParameter = "keystring";

		private KeyboardKeyCommandDefinition()
		{
		}

		/// <summary>
		/// Casts the stored value to string; a dictionary left at its defaults yields the empty
		/// string, not null.
		/// </summary>
		public static string GetKeyString(ParameterDictionary parameters)
		{
			return (string)parameters[KeyStringParameter].Value;
		}

		public static void SetKeyString(ParameterDictionary parameters, string value)
		{
			parameters[KeyStringParameter].Value = value;
		}

		public override string ID => "ComputerControl.Keyboard";
		public override string DisplayName => "Keyboard key".T("Computer Control");
		public override string DisplayShortDescription => "Type a character with the keyboard.".T("Computer Control Short Descriptions");
		/// <summary>
		/// Starts with DisplayShortDescription, so the full description repeats the short one and
		/// then adds two more paragraphs separated by blank lines.
		/// </summary>
		public override string DisplayDescription => DisplayShortDescription + "\n\n" +
		                                             "This command emulates typing a character with the keyboard.  It will automatically use modifiers like shift or alt, or even change your keyboard layout if necessary to type the chosen character.".T("Computer Control Descriptions") + "\n\n" +
                                                      "This command can be used for keyboard shortcuts such as Control+C for copy.".T("Computer Control Descriptions");
		public override bool IsValidAutoRepeatCommand => true;
		public override CommandRequirement Requirement => CommandRequirement.ComputerControlOrWebBrowserGrid;
		public override CommandCategory Category => CommandCategories.ComputerControlKeyboard;
		public override int SortIndex => 4;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// Only one parameter is declared, so the key string is the whole of the command's per-cell
		/// state.
		/// </summary>
		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(KeyStringParameter, string.Empty);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "keyboard.wmf";
		}
	}
}
