/*
 * Reads and writes TextBase rich text as XML, moving the pictures behind its data symbols out to
 * external files on the serialization context. On save, each data symbol is renamed to its index
 * plus its original extension, and its file is added to the context before the text is serialized
 * to an XNode. On load, the node is wrapped in a Fragment, deserialized, and symbol runs naming an
 * image become PersistedDataSymbol objects loaded from the context. Both directions push a "-"
 * path component around the symbol work, so that file paths resolve relative to the fragment.
 */
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;
using System.Xml;
using System.Xml.Linq;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class TextBaseSerializer : CustomXmlWriterBase
	{
		/// <summary>
		/// A null element name falls back to the TextBase root element name.
		/// </summary>
		public TextBaseSerializer(string elementName, bool isRootElement)
			: base(elementName ?? SerializationHelper.GetRootElementName(typeof (SyreVan.Text.ObjectModel.TextBase)), isRootElement)
		{
		}

		protected override void WriteValue(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			XNode node = Serialize((Text.ObjectModel.TextBase) value, context);

			node.WriteTo(writer);
		}

		public static XNode Serialize(Text.ObjectModel.TextBase value, SerializationContext context)
		{	
			if (value == null)
				return null;

			PushPathComponent(context);

			// Numbers the external files: with references "a.png" then "b.jpg", the first data
			// symbol becomes "0.png" and the second "1.jpg".
			int symbolNumber = 0;
			foreach (var symbolRun in value.GetChildren<SymbolRun>())
			{
				// Runs without a DataSymbol keep their symbol and take no number.
				var dataSymbol = symbolRun.Symbol as DataSymbol;
			    if (dataSymbol == null)
			        continue;

				PersistedDataSymbol persistedDataSymbol = dataSymbol as PersistedDataSymbol;
				
				var newPath = symbolNumber + Path.GetExtension(dataSymbol.PictureReference);
				DataSymbol newDataSymbol;

				// A symbol loaded from a file keeps its file data, only renamed, so the same file
				// is written back. Any other data symbol is stored from its ImageData bytes.
				if (persistedDataSymbol != null)
				{
					newDataSymbol = persistedDataSymbol = new PersistedDataSymbol(persistedDataSymbol.FileData.WithFileName(newPath), newPath);
				}
				else
				{
					newDataSymbol = dataSymbol.WithPictureReference(newPath);
				}
				// Move the image to the payload, and add the path to the XML
				symbolRun.Image = null;
				// The runs of the given text are changed in place, so after saving, the caller's
				// text holds the renamed symbols and no images.
				symbolRun.Symbol = newDataSymbol;
				context.AddExternalFile(persistedDataSymbol != null ? persistedDataSymbol.FileData : FileData.FromBytes(newPath, dataSymbol.ImageData, false));

				symbolNumber++;
			}

			// Popped before the XML pass, so the "-" component covers only registering the files.
			context.PathComponents.Pop();

			using (var stream = new MemoryStream())
			{
				// Serializing to memory and reading back gives an XNode that the caller can write
				// into its own writer.
				SerializationHelper.Serialize(value, stream, false);
				
				stream.Position = 0;
				using (var reader = XmlReader.Create(stream, CustomXmlSerializer.CreateXmlReaderSettings()))
				{
					reader.MoveToContent();
					return XNode.ReadFrom(reader);
				}
			}
		}

		public override object ReadElement(XmlReader reader, object parent, int? index, DeserializationContext context, object attributeData)
		{
			XNode node = reader.ReadElementContentAsXNode();

			return Deserialize(node, context);
		}

		/// <summary>
		/// Deserialize a <see cref="SyreVan.Text.ObjectModel.TextBase" /> element.
		/// </summary>
		/// <param name="value">The node to be deserialized.</param>
		/// <param name="context">The deserialization context used to resolve external symbol files.</param>
		/// <returns>The deserialized text, or null.</returns>
		public static SyreVan.Text.ObjectModel.TextBase Deserialize(XNode value, DeserializationContext context)
		{
			if (value == null)
				return null;

			PushPathComponent(context);

			using (var stream = new MemoryStream())
			{

				// Wrapping the node in a Fragment root lets the generic deserializer read it, and
				// the text is that fragment's only child.
				using (var writer = XmlWriter.Create(stream))
				{
					var rootElementName = XmlSerializationUtility.GetRootElementName(typeof(Fragment));
					writer.WriteStartElement(rootElementName);
					value.WriteTo(writer);
					writer.WriteEndElement();
				}
				stream.Position = 0;
				// SingleOrDefault gives null for an empty fragment and throws if the fragment has
				// more than one child.
				var textBase = SerializationHelper.Deserialize<Fragment>(stream)
					.Children.SingleOrDefault();

				if (textBase != null)
				{
					ResolveSymbols(textBase, context);
				}
				
				context.PathComponents.Pop();
				return textBase;
			}
		}

		private static void ResolveSymbols(SyreVan.Text.ObjectModel.TextBase element, DeserializationContext context)
		{
			foreach (var symbolRun in element.GetChildren<SymbolRun>())
			{
				// Only runs that name an image but have no symbol yet are resolved, and a missing
				// file is logged and leaves the symbol null.
				if (symbolRun.Symbol == null && symbolRun.Image != null)
				{
					FileData fileData = context.LoadExternalFile(symbolRun.Image);

					if (fileData == null)
					{
						Logger.Instance.Warn("Could not find symbol file '" + context.GetFullPath(symbolRun.Image) + "'");
						symbolRun.Symbol = null;
						continue;
					}

					// Keeping the file data lets a later Serialize reuse the same file.
					symbolRun.Symbol = new PersistedDataSymbol(fileData, symbolRun.Image);
				}
			}
		}

		private static void PushPathComponent(SerializationContextBase context)
		{
			// Use a custom path component for TextBase fragments, as they are not able to have parameters
			context.PathComponents.Push("-");
		}

		/// <summary>
		/// <see cref="DataSymbol"/> that additionally maintains a reference to the <see cref="FileData"/> so
		/// that we can write back with the same reference on save.
		/// </summary>
		internal sealed class PersistedDataSymbol : DataSymbol
		{
			public FileData FileData { get; }

			/// <summary>
			/// The base class reads the picture through the file data's GetStream method.
			/// </summary>
			public PersistedDataSymbol(FileData fileData, string pictureReference)
				: base(fileData.GetStream, pictureReference)
			{
				FileData = fileData;
			}

			/// <summary>
			/// A rename keeps the same file data and stays a PersistedDataSymbol.
			/// </summary>
			public override DataSymbol WithPictureReference(string pictureReference)
			{
				return new PersistedDataSymbol(FileData, pictureReference);
			}
		}
	}
}
