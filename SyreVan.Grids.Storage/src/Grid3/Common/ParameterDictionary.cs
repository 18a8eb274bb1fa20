/*
 * A read-only view over Parameter objects keyed by string, built from parameter definitions
 * through CreateInitialValuesDictionary and Create. Keys can't be added or removed after
 * construction. Each Parameter's Value can still be set through the indexer, and that is how
 * command definitions store their settings.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	/// <summary>
	/// The value objects to be displayed and edited in the properties view.
	/// </summary>
	public class ParameterDictionary : IReadOnlyDictionary<string, Parameter>
	{
		private readonly Dictionary<string, Parameter> _innerDictionary;

		/// <summary>
		/// Copies the pairs into a new dictionary, and duplicate keys in initialValues throw
		/// ArgumentException.
		/// </summary>
		protected ParameterDictionary(IEnumerable<KeyValuePair<string, Parameter>> initialValues)
		{
			_innerDictionary = new Dictionary<string, Parameter>(initialValues);
		}

		public IEnumerator<KeyValuePair<string, Parameter>> GetEnumerator()
		{
			return _innerDictionary.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count
		{
			get { return _innerDictionary.Count; }
		}

		public bool ContainsKey(string key)
		{
			return _innerDictionary.ContainsKey(key);
		}

		public bool TryGetValue(string key, out Parameter value)
		{
			return _innerDictionary.TryGetValue(key, out value);
		}

		public Parameter this[string key]
		{
			// An unknown key throws KeyNotFoundException; use TryGetValue when a key may be
			// missing.
			get { return _innerDictionary[key]; }
		}

		public IEnumerable<string> Keys
		{
			get { return _innerDictionary.Keys; }
		}

		public IEnumerable<Parameter> Values
		{
			get { return _innerDictionary.Values; }
		}

		public static Dictionary<string, Parameter> CreateInitialValuesDictionary(IEnumerable<ParameterDefinition> parameterDefinitions, bool useMigrationDefaults = false)
		{
			var initialValues = new Dictionary<string, Parameter>();
			// Null definitions give an empty dictionary.
			if (parameterDefinitions != null)
			{
				foreach (var definition in parameterDefinitions)
				{
					// Assigning by index means a later definition with the same key replaces an
					// earlier one instead of throwing.
					initialValues[definition.Key] = new Parameter(definition, useMigrationDefaults ? definition.MigrationDefaultValue : definition.DefaultValue);
				}
			}

			return initialValues;
		}			

		public static ParameterDictionary Create(IEnumerable<ParameterDefinition> parameterDefinitions)
		{
			return new ParameterDictionary(CreateInitialValuesDictionary(parameterDefinitions));
		}
	}
}
