/*
 * Reads and writes settings for switches 1 to 12 as flat children of a parent element, with no
 * wrapper element of their own. Each switch has an action and a long-hold action stored as enums
 * under switchN and switchlongN. Its command collections sit under switchcommandsN and
 * switchcommandslhN, each handled by a fresh CommandCollectionSerializer.
 */
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class SwitchActionSettingsCollectionSerializer
	{
		#region Constants
		private static class XmlConstants
		{
			#region Attributes
			public const string SwitchPrefix = "switch";
			public const string SwitchLongPrefix = "switchlong";
			public const string SwitchCommandsPrefix = "switchcommands";
			public const string SwitchCommandsLongPrefix = "switchcommandslh";
			#endregion
		}
		#endregion
		#region Methods
		public SwitchActionSettingsCollection Deserialize(XContainer parentElement)
		{
			// The cast requires an XElement, so any other XContainer, such as an XDocument, throws
			// InvalidCastException.
			XElement parent = (XElement)parentElement;

			SwitchActionSettingsCollection settings = new SwitchActionSettingsCollection();
			for (int i = 1; i <= 12; i++)
			{
				SwitchActionSettings setting = new SwitchActionSettings()
				{
					Action = parent.GetElementEnumValue(XmlConstants.SwitchPrefix + i.ToString(), SwitchInputSwitchAction.None),
					LongHoldAction = parent.GetElementEnumValue(XmlConstants.SwitchLongPrefix + i.ToString(), SwitchInputSwitchAction.None)
				};

				XElement switchCommandsElement = parent.Element(XmlConstants.SwitchCommandsPrefix + i.ToString());
				// A missing commands element leaves Commands as the new SwitchActionSettings set
				// it.
				if (switchCommandsElement != null)
				{
					setting.Commands = DeserializeCommands(switchCommandsElement);
				}
				XElement switchLongHoldCommandsElement = parent.Element(XmlConstants.SwitchCommandsLongPrefix + i.ToString());
				if (switchLongHoldCommandsElement != null)
				{
					setting.LongHoldCommands = DeserializeCommands(switchLongHoldCommandsElement);
				}
				settings.Add(setting);
			}

			return settings;
		}

		public void Serialize(XContainer parentElement, SwitchActionSettingsCollection value)
		{
			XElement parent = (XElement)parentElement;
			for (int i = 1; i <= 12; i++)
			{
				// Switch i uses value[i - 1], so at most twelve entries are written, and only
				// indexes below value.Count. For example, a collection of 3 writes only switch1 to
				// switch3.
				if (value.Count > i - 1)
				{
					XElement settingElement = parent;

					settingElement.ReplaceElementValue(XmlConstants.SwitchPrefix + i.ToString(), value[i - 1].Action);
					settingElement.ReplaceElementValue(XmlConstants.SwitchLongPrefix + i.ToString(), value[i - 1].LongHoldAction);

					// The serialized commands become the content of switchcommandsN. This matches
					// Deserialize, which hands that same element to CommandCollectionSerializer.
					settingElement.ReplaceElementContent(XmlConstants.SwitchCommandsPrefix + i.ToString(), SerializeCommands(value[i - 1].Commands));
					settingElement.ReplaceElementContent(XmlConstants.SwitchCommandsLongPrefix + i.ToString(), SerializeCommands(value[i - 1].LongHoldCommands));
				}
			}
		}

		private static CommandCollection DeserializeCommands(XElement switchCommandsElement)
		{
			return new CommandCollectionSerializer().Deserialize(switchCommandsElement);
		}

		private static XElement SerializeCommands(CommandCollection commands)
		{
			return new CommandCollectionSerializer().Serialize(commands);
		}
		#endregion
	}
}
