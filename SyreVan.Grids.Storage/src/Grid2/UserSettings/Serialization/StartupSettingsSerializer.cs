/*
 * Maps startup settings to child elements of the start element. The start grid, language, explorer
 * group and description are strings, the initial workspace is an enum, and a nested command
 * collection goes through CommandCollectionSerializer. Reading passes this element to that
 * serializer, and writing replaces the child element it returns.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class StartupSettingsSerializer : StorageSerializerBase<StartupSettings>
	{
		#region Constants
		private static class XmlConstants
		{
			#region Attributes
			public const string StartGrid = "startgrid";
			public const string Language = "language";
			public const string ExplorerGroup = "explorergroup";
			public const string Description = "description";
			/// <summary>
			/// defaultworkspace holds InitialWorkspace, read with Workspace.SymbolChat as the
			/// default.
			/// </summary>
			public const string DefaultWorkspace = "defaultworkspace";
			#endregion
		}
		#endregion
		#region Properties
		public override string ElementName => "start";
		#endregion
		#region Methods
		protected override StartupSettings DeserializeInternal(XElement element)
		{
			// The four string values are read with no default argument, so the helper's own
			// fallback applies.
			return new StartupSettings()
			{
				StartGrid = element.GetElementStringValue(XmlConstants.StartGrid),
				Language = element.GetElementStringValue(XmlConstants.Language),
				ExplorerGroup = element.GetElementStringValue(XmlConstants.ExplorerGroup),
				Commands = new CommandCollectionSerializer().Deserialize(element),
				Description = element.GetElementStringValue(XmlConstants.Description),
				InitialWorkspace = element.GetElementEnumValue(XmlConstants.DefaultWorkspace, Workspace.SymbolChat),
			};
		}

		protected override void SerializeInternal(StartupSettings startupSettings, XElement element)
		{
			element.ReplaceElementValue(XmlConstants.StartGrid, startupSettings.StartGrid);
			element.ReplaceElementValue(XmlConstants.Language, startupSettings.Language);
			element.ReplaceElementValue(XmlConstants.ExplorerGroup, startupSettings.ExplorerGroup);
			element.ReplaceElement(new CommandCollectionSerializer().Serialize(startupSettings.Commands));
			element.ReplaceElementValue(XmlConstants.Description, startupSettings.Description);
			element.ReplaceElementValue(XmlConstants.DefaultWorkspace, startupSettings.InitialWorkspace);
		}
		#endregion
	}
}
