/*
 * Defines how a command parameter is keyed, defaulted, saved to and loaded from XML, and which
 * images and files it carries. The typed subclass stores the key and default. It also turns the
 * untyped GetImages and GetFiles calls into typed ones, returning nothing for a null value so that
 * typed overrides never receive null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public abstract class ParameterDefinition
	{
		public abstract string Key { get; }

		public abstract object DefaultValue { get; }

		/// <summary>
		/// Equals DefaultValue unless a subclass overrides it.
		/// </summary>
		public virtual object MigrationDefaultValue => DefaultValue;

		public abstract object DeserializeValue(XNode value, DeserializationContext context);

		public abstract XNode SerializeValue(object value, SerializationContext context);

		public abstract IEnumerable<Grids.GridImage> GetImages(object value);

		public abstract IEnumerable<EmbeddedFileData> GetFiles(object value);
	}

	public abstract class ParameterDefinition<T> : ParameterDefinition
	{
		private readonly string _key;
		private readonly T _defaultValue;

		protected ParameterDefinition(string key, T defaultValue)
		{
			_key = key;
			_defaultValue = defaultValue;
		}

		public override string Key
		{
			get { return _key; }
		}

		public override object DefaultValue
		{
			get { return _defaultValue; }
		}

		public override IEnumerable<Grids.GridImage> GetImages(object value)
		{
			if (value == null)
			{
				return Enumerable.Empty<Grids.GridImage>();
			}
			// The null check must come first, because casting null to a value type T such as bool
			// would throw.
			return GetImages((T)value);
		}

		public virtual IEnumerable<Grids.GridImage> GetImages(T value)
		{
			yield break;
		}

		public override IEnumerable<EmbeddedFileData> GetFiles(object value)
		{
			if (value == null)
			{
				return Enumerable.Empty<EmbeddedFileData>();
			}
			return GetFiles((T)value);
		}

		public virtual IEnumerable<EmbeddedFileData> GetFiles(T value)
		{
			// Yields nothing unless a subclass supplies its own files.
			yield break;
		}
	}
}
