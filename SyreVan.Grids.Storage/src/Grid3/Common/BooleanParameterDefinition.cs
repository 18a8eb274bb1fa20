/*
 * Stores a bool parameter as the text "1" for true or "0" for false; a value that is already a
 * string is written unchanged.
 */
namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class BooleanParameterDefinition : StringParameterDefinition<bool>
	{
		public BooleanParameterDefinition(string key, bool defaultValue)
			: base(key, defaultValue)
		{
		}

		protected override string SerializeStringValue(object value)
		{
			return value is string ? (string)value : ((bool)value ? "1" : "0");
		}

		protected override object DeserializeStringValue(string value)
		{
			// Any text other than "0", including null or "true", reads back as true.
			return value != "0";
		}
	}
}
