/*
 * Groups mouse and switch input settings under the input element and delegates each to its own
 * serializer. Reading passes this same element to both serializers. Writing replaces the child
 * element each serializer returns, mouse first and then switch.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class InputSettingsSerializer : StorageSerializerBase<InputSettings>
	{
		#region Properties
		public override string ElementName => "input";
		#endregion
		#region Methods
		protected override InputSettings DeserializeInternal(XElement element)
		{
			return new InputSettings()
			{
				MouseInput = new MouseInputSettingsSerializer().Deserialize(element),
				SwitchInput = new SwitchInputSettingsSerializer().Deserialize(element),
			};
		}

		protected override void SerializeInternal(InputSettings value, XElement element)
		{
			element.ReplaceElement(new MouseInputSettingsSerializer().Serialize(value.MouseInput));
			element.ReplaceElement(new SwitchInputSettingsSerializer().Serialize(value.SwitchInput));
		}
		#endregion
	}
}
