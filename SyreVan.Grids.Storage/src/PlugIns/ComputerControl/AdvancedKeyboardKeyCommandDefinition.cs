/*
 * Describes a command that presses or releases one physical key by virtual key code, with an
 * optional second key, rather than typing a character. One shared instance carries the fixed
 * metadata, while each cell's values live in a ParameterDictionary. The static getters and setters
 * read and write that dictionary with the same string keys that ParameterDefinitions declares, so
 * the two must stay in step.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class AdvancedKeyboardKeyCommandDefinition: CommandDefinition
	{
		private static AdvancedKeyboardKeyCommandDefinition _instance;
		public static AdvancedKeyboardKeyCommandDefinition Instance => _instance ??= new AdvancedKeyboardKeyCommandDefinition();

		/// <summary>
		/// Dictionary keys for the stored values. Each getter, setter and parameter definition
		/// below must use the same constant, and renaming a string changes which stored parameters
		/// are found.
		/// </summary>
		private const string VirtualKeyCodeParameterKey = "virtualkey";
		private const string ExtendedKeyParameterKey = "extendedkey";
		/// <summary>
		/// The second key has its own code and extended flag, which default like the first key's,
		/// to 0 and false.
		/// </summary>
		private const string VirtualKeyCodeParameterKey2 = "virtualkey2";
		private const string ExtendedKeyParameterKey2 = "extendedkey2";
		private const string KeyActionParameterKey = "keyaction";

		private AdvancedKeyboardKeyCommandDefinition()
		{
		}

		public override CommandCategory Category => CommandCategories.ComputerControlKeyboard;
		public override int SortIndex => 6;
		public override bool IsValidAutoRepeatCommand => true;
		public override string ID => "ComputerControl.AdvancedKeyboard";
		public override string DisplayName => "Advanced keyboard key".T("Computer Control");
		/// <summary>
		/// Built afresh on each read from four paragraphs joined by blank lines. The last paragraph
		/// fills {0}, {1} and {2} with the DisplayName of the Shift, Control and Alt toggle
		/// singletons, creating those instances if they do not yet exist.
		/// </summary>
		public override string DisplayDescription => "Press or release individual keys on the keyboard.".T("Computer Control Short Descriptions") + "\n\n" +
                                                     "This command emulates pressing or releasing an individual physical key on the keyboard.  The character that is typed will depend on your current keyboard layout.".T("Computer Control Descriptions") + "\n\n" +
                                                     "If you use this command to press a key down, you should have a corresponding command for key up.".T("Computer Control Descriptions") + "\n\n" +
                                                     string.Format("The {0}, {1} and {2} commands are ignored by this command.".T("Computer Control Descriptions"), ToggleShiftCommandDefinition.Instance.DisplayName, ToggleControlCommandDefinition.Instance.DisplayName, ToggleAltCommandDefinition.Instance.DisplayName);
		public override string DisplayShortDescription => "Press or release a keyboard key.".T("Computer Control Short Descriptions");
		public override CommandRequirement Requirement => CommandRequirement.ComputerControlOrWebBrowserGrid;

		/// <summary>
		/// Casts the stored value straight to int, so the entry must have been stored as an int, as
		/// SetVirtualKey and the IntParameterDefinition default of 0 do.
		/// </summary>
		public static int GetVirtualKey(ParameterDictionary parameters)
		{
			return (int) parameters[VirtualKeyCodeParameterKey].Value;
		}

		public static void SetVirtualKey(ParameterDictionary parameters, int value)
		{
			parameters[VirtualKeyCodeParameterKey].Value = value;
		}
		public static bool GetExtendedKeyFlag(ParameterDictionary parameters)
		{
			return (bool) parameters[ExtendedKeyParameterKey].Value;
		}

		public static void SetExtendedKeyFlag(ParameterDictionary parameters, bool value)
		{
			parameters[ExtendedKeyParameterKey].Value = value;
		}

		public static int GetVirtualKey2(ParameterDictionary parameters)
		{
			return (int) parameters[VirtualKeyCodeParameterKey2].Value;
		}

		public static void SetVirtualKey2(ParameterDictionary parameters, int value)
		{
			parameters[VirtualKeyCodeParameterKey2].Value = value;
		}
		public static bool GetExtendedKeyFlag2(ParameterDictionary parameters)
		{
			return (bool) parameters[ExtendedKeyParameterKey2].Value;
		}

		public static void SetExtendedKeyFlag2(ParameterDictionary parameters, bool value)
		{
			parameters[ExtendedKeyParameterKey2].Value = value;
		}

		/// <summary>
		/// Unlike the key codes, the action is stored as the AdvancedKeyAction enum itself and cast
		/// back here. A dictionary left at its defaults gives KeyPress.
		/// </summary>
		public static AdvancedKeyAction GetKeyAction(ParameterDictionary parameters)
		{
			return (AdvancedKeyAction) parameters[KeyActionParameterKey].Value;
		}

		public static void SetKeyAction(ParameterDictionary parameters, AdvancedKeyAction value)
		{
			parameters[KeyActionParameterKey].Value = value;
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// As an iterator, every read yields fresh definition objects in this order, with defaults
		/// of key 0, not extended, key 0, not extended and KeyPress.
		/// </summary>
		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new IntParameterDefinition(VirtualKeyCodeParameterKey, 0);
				yield return new BooleanParameterDefinition(ExtendedKeyParameterKey, false);
				yield return new IntParameterDefinition(VirtualKeyCodeParameterKey2, 0);
				yield return new BooleanParameterDefinition(ExtendedKeyParameterKey2, false);
				yield return new EnumParameterDefinition<AdvancedKeyAction>(KeyActionParameterKey, AdvancedKeyAction.KeyPress);
			}
		}

		/// <summary>
		/// The language argument is ignored, so every language gets the same single symbol file.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "key_press.wmf";
		}
	}
}
