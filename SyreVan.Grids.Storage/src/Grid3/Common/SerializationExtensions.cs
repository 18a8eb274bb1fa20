using System;
using System.Xml;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public static class SerializationExtensions
	{
		public static void ReadParameters(
			this XmlReader reader,
			object parent,
			int? index,
			DeserializationContext context,
			ParameterDictionary parameters,
			string parentId)
		{
			//Parameters (only loaded if they differ from defaults)
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToAttribute("Key");
				string parameterKey = reader.ReadContentAsString();
				reader.MoveToElement();

				if (!parameters.ContainsKey(parameterKey))
				{
					//Handle an unknown parameter (a later version might have parameters that we don't know about).
					//By reading it as an unknown element, it will be written back out to the files when the grid is next saved.
					new UnknownElementsSerializer().Read(reader, parent, index, context);
					Logger.Instance.WarnFormat("No parameter found for '{0}' with parameter key '{1}'.", parentId, parameterKey);
					continue;
				}

				if (reader.IsEmptyElement) //This can happen when the ParameterDefinition value is an empty string or null
				{
					reader.ReadStartElement();
					continue;
				}

				var parameter = parameters[parameterKey];
				try
				{
					WithParametersPathComponent(context, parameterKey, () =>
					{
						var nodeData = reader.ReadElementContentAsXNode();
						parameter.Value = parameter.ParameterDefinition.DeserializeValue(nodeData, context);
					});
				}
				catch (Exception ex)
				{
					Logger.Instance.ErrorFormat("Failed to deserialize parameter key {0} on {1}: {2}", parameterKey, parentId, ex);
				}
			}

		}

		public static void WriteParameters(
			this XmlWriter writer,
			ParameterDictionary parameters,
			SerializationContext context)
		{
			foreach (var parameter in parameters.Values)
			{
				//Don't write parameters if their values are the same as the defaults
				if (Equals(parameter.ParameterDefinition.DefaultValue, parameter.Value))
					continue;

				writer.WriteStartElement("Parameter");
				writer.WriteAttributeString("Key", parameter.ParameterDefinition.Key.ToString());


				// Ensure leading and trailing whitespace in a string is not collapsed by XmlWriter during serialization
				if (parameter.Value is string && (string)parameter.Value != ((string)parameter.Value).Trim())
				{
					writer.WriteAttributeString("xml", "space", null, "preserve");
				}

				WithParametersPathComponent(context, parameter.ParameterDefinition.Key, () =>
				{
					if (parameter.Value != null)
					{
						var serializedValue = parameter.ParameterDefinition.SerializeValue(parameter.Value, context);
						if (serializedValue != null)
							serializedValue.WriteTo(writer);
					}
				});

				writer.WriteEndElement();
			}
		}

		public static void WithParametersPathComponent(this SerializationContextBase context, string key, Action callback)
		{
			context.PathComponents.Push("-" + key);
			try
			{
				callback();
			}
			finally
			{
				context.PathComponents.Pop();
			}
		}

		public static IDisposable WithParamtersIndexPathComponent(this SerializationContextBase context, int? index)
		{
			if(index == null) return null;
			context.PathComponents.Push("-" + index);
			return new DisposableAction(() => context.PathComponents.Pop());
		}
	}
}
