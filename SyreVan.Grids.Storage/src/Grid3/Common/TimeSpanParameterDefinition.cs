/*
 * Stores a TimeSpan parameter in its standard text form, such as 00:01:30 for ninety seconds, and
 * parses it back with TimeSpan.Parse.
 */
using System;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class TimeSpanParameterDefinition : StringParameterDefinition<TimeSpan>
	{
		public TimeSpanParameterDefinition(string key, TimeSpan defaultValue)
			: base(key, defaultValue)
		{
		}

		protected override string SerializeStringValue(object value)
		{
			return value.ToString();
		}

		protected override object DeserializeStringValue(string value)
		{
			return TimeSpan.Parse(value);
		}
	}
}
