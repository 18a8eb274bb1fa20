namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class DoubleParameterDefinition : StringParameterDefinition<double>
	{
		public DoubleParameterDefinition(string key, double defaultValue)
			: base(key, defaultValue)
		{
		}

		protected override string SerializeStringValue(object value)
		{
			return value.ToString();
		}

		protected override object DeserializeStringValue(string value)
		{
			return double.Parse(value);
		}
	}
}
