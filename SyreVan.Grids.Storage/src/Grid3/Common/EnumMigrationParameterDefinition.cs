/*
 * Reads enum parameters that may have been saved with an older enum type and maps each old value
 * to the current type. Values are written by their member name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	/// <summary>
	/// Definition for instances where enums must be migrated to a different definition, typically when new members are added.
	/// </summary>
	public class EnumMigrationParameterDefinition<EnumType, PreviousEnumType>
			: StringParameterDefinition<Enum>
			where EnumType : struct, Enum
			where PreviousEnumType : struct, Enum
	{
		private readonly Dictionary<PreviousEnumType, EnumType> _migrationMapping;

		public EnumMigrationParameterDefinition(string key, Enum defaultValue, Dictionary<PreviousEnumType, EnumType> migrationMapping)
			: base(key, defaultValue)
		{
			// Every member of PreviousEnumType needs a mapping, so any old member name found on
			// reading has a target; a missing mapping throws here at construction.
			if (Enum.GetValues(typeof(PreviousEnumType)).OfType<PreviousEnumType>().Any(t => !migrationMapping.ContainsKey(t)))
			{
				throw new ArgumentException("Incorrectly configured EnumMigrationParameterDefinition, full mapping of \"PreviousEnumType\" to EnumType required");
			}
			_migrationMapping = migrationMapping;
		}

		protected override object DeserializeStringValue(string value)
		{
			// Text that parses as the old enum is mapped first, even when the current enum has a
			// member with the same name; only other text is parsed as EnumType.
			if (Enum.TryParse(value, out PreviousEnumType previousValue))
			{
				return _migrationMapping[previousValue];
			}
			return EnumUtility.Parse<EnumType>(value);
		}

		protected override string SerializeStringValue(object value)
		{
			return value.ToString();
		}
	}
}
