/*
 * Stores an enum parameter by member name and parses it back as T, with an optional separate
 * default for migration.
 */
using System;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class EnumParameterDefinition<T> : StringParameterDefinition<Enum>
	{
		/// <summary>
		/// A null migrationDefault makes the migration default equal defaultValue.
		/// </summary>
		public EnumParameterDefinition(string key, Enum defaultValue, Enum migrationDefault = null)
			: base(key, defaultValue, migrationDefault)
		{
		}

		protected override string SerializeStringValue(object value)
		{
			return value.ToString();
		}

		protected override object DeserializeStringValue(string value)
		{
			return EnumUtility.Parse<T>(value);
		}
	}
}
