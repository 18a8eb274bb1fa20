/*
 * Maps workspace font settings to and from child elements of the font element: four OLE colours,
 * then a name and size pair for the main font and another pair for the symbol font.
 * DeserializeInternal reads each child with the matching typed helper. The second argument is the
 * default, which is Colors.Black, an empty string or 14. SerializeInternal writes the same keys
 * back through the matching Replace helpers, so both methods must use the same XmlConstants.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class GeneralWorkspaceFontSettingsSerializer : StorageSerializerBase<GeneralWorkspaceFontSettings>
	{
		#region Constants
		private static class XmlConstants
		{
			#region Attributes
			public const string FontColour = "fontcolour";
			public const string PageColour = "pagecolour";
			public const string HighlightColour = "highlightcolour";
			public const string HighlightBackColour = "highlightbackcolour";
			/// <summary>
			/// Name2 and Size2 hold FontName and FontSize, while Name9 and Size9 hold
			/// SymbolFontName and SymbolFontSize.
			/// </summary>
			public const string Name2 = "name2";
			public const string Size2 = "size2";
			public const string Name9 = "name9";
			public const string Size9 = "size9";
			#endregion
		}
		#endregion
		#region Properties
		public override string ElementName => "font";
		#endregion
		#region Methods
		protected override GeneralWorkspaceFontSettings DeserializeInternal(XElement element)
		{
			return new GeneralWorkspaceFontSettings()
			{
				FontColour = element.GetElementOleColorValue(XmlConstants.FontColour, Colors.Black),
				PageColour = element.GetElementOleColorValue(XmlConstants.PageColour, Colors.Black),
				HighlightColour = element.GetElementOleColorValue(XmlConstants.HighlightColour, Colors.Black),
				HighlightBackColour = element.GetElementOleColorValue(XmlConstants.HighlightBackColour, Colors.Black),
				FontName = element.GetElementStringValue(XmlConstants.Name2, string.Empty),
				FontSize = element.GetElementDoubleValue(XmlConstants.Size2, 14),
				SymbolFontName = element.GetElementStringValue(XmlConstants.Name9, string.Empty),
				SymbolFontSize = element.GetElementDoubleValue(XmlConstants.Size9, 14),
			};
		}

		/// <summary>
		/// Colours go through the OLE colour helper so they are written in the form
		/// GetElementOleColorValue reads back. Names and sizes use plain ReplaceElementValue.
		/// </summary>
		protected override void SerializeInternal(GeneralWorkspaceFontSettings value, XElement element)
		{
			element.ReplaceElementOleColorValue(XmlConstants.FontColour, value.FontColour);
			element.ReplaceElementOleColorValue(XmlConstants.PageColour, value.PageColour);
			element.ReplaceElementOleColorValue(XmlConstants.HighlightColour, value.HighlightColour);
			element.ReplaceElementOleColorValue(XmlConstants.HighlightBackColour, value.HighlightBackColour);
			element.ReplaceElementValue(XmlConstants.Name2, value.FontName);
			element.ReplaceElementValue(XmlConstants.Size2, value.FontSize);
			element.ReplaceElementValue(XmlConstants.Name9, value.SymbolFontName);
			element.ReplaceElementValue(XmlConstants.Size9, value.SymbolFontSize);
		}
		#endregion
	}
}
