/*
 * Nests the font settings inside the general element. Each direction hands the work to a fresh
 * GeneralWorkspaceFontSettingsSerializer: reading passes it this element, and writing puts the
 * element that serializer builds into this one through ReplaceElement.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class GeneralWorkspaceSettingsSerializer : StorageSerializerBase<GeneralWorkspaceSettings>
	{
		#region Properties
		public override string ElementName => "general";
		#endregion
		#region Methods
		protected override GeneralWorkspaceSettings DeserializeInternal(XElement element)
		{
			return new GeneralWorkspaceSettings()
			{
				Font = new GeneralWorkspaceFontSettingsSerializer().Deserialize(element),
			};
		}

		protected override void SerializeInternal(GeneralWorkspaceSettings value, XElement element)
		{
			element.ReplaceElement(new GeneralWorkspaceFontSettingsSerializer().Serialize(value.Font));
		}
		#endregion
	}
}
