/*
 * Saves simple parameters as a bare XML text node. Subclasses supply only the string conversion in
 * each direction, and the sealed base wraps the result in XText when writing and unwraps it when
 * reading. The non-generic StringParameterDefinition passes strings through unchanged.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public abstract class StringParameterDefinition<T> : ParameterDefinition<T>
	{
		protected abstract object DeserializeStringValue(string value);

		protected abstract string SerializeStringValue(object value);

		public override object MigrationDefaultValue { get; }

		protected StringParameterDefinition(string key, T defaultValue, object migrationDefault = null)
			: base(key, defaultValue)
		{
			// With no migration default given, the normal default is used: base(key, 5) gives 5
			// for both.
			MigrationDefaultValue = migrationDefault ?? defaultValue;
		}

		public sealed override object DeserializeValue(XNode value, DeserializationContext context)
		{
			// A null node hands null to the subclass, and any node that is not XText makes the
			// cast throw.
			return DeserializeStringValue(value == null ? null : ((XText)value).Value);
		}

		public sealed override XNode SerializeValue(object value, SerializationContext context)
		{
			return new XText(SerializeStringValue(value));
		}
	}

	public class StringParameterDefinition : StringParameterDefinition<string>
	{
		public StringParameterDefinition(string key, string defaultValue = null) : base(key, defaultValue)
		{
		}

		protected override string SerializeStringValue(object value)
		{
			return (string)value;
		}

		protected override object DeserializeStringValue(string value)
		{
			return value;
		}
	}
}
