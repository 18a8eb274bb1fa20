/*
 * Stores an int parameter as its ToString text and parses it with int.Parse, which throws on text
 * that is not a whole number.
 */
namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class IntParameterDefinition : StringParameterDefinition<int>
	{
		public IntParameterDefinition(string key, int defaultValue)
			: base(key, defaultValue)
		{
		}

		protected override string SerializeStringValue(object value)
		{
			return value.ToString();
		}

		protected override object DeserializeStringValue(string value)
		{
			return int.Parse(value);
		}
	}
}
