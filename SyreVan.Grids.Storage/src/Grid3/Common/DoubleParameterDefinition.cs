/*
 * Stores a double parameter as invariant-culture text, such as 2.5.
 */
using System;
using System.Globalization;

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
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		protected override object DeserializeStringValue(string value)
		{
			double result;
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;
			// Text the invariant parse rejects, such as "2,5", is retried with the current culture
			// and throws if that also fails.
			return double.Parse(value);
		}
	}
}
