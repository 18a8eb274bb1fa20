/*
 * Describes one cell style: colours, font, background shape and a Key stored as an XML attribute.
 * New instances start from fixed defaults, with FontName set to the ThemeFont placeholder that
 * ThemeInfo.ResolveFontFamily later swaps for the theme's font. DisplayName shows the translated
 * built-in name for built-in keys and the user's Name for any other key.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using SyreVan.Common;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Styles
{
    [DebuggerDisplay("Key = {Key}")]
    public class GridSetStyle : KeepsUnknownNodesBase
    {
        /// <summary>
        /// Placeholder font name meaning "use the current theme's font";
        /// ThemeInfo.ResolveFontFamily replaces it with a real family name.
        /// </summary>
        public const string ThemeFont = "ThemeFont";

        [XmlAttribute]
        public string Key { get; set; }
        public string Name { get; set; }
        public Color BackColour { get; set; }
        public Color TileColour { get; set; }
        public Color BorderColour { get; set; }
        public Color FontColour { get; set; }
        public string FontName { get; set; }
        public double FontSize { get; set; }
        public CellBackgroundShape BackgroundShape { get; set; }

        public string DisplayName
        {
            get
            {
                if (GridSetStyleCollection.IsBuiltInStyleKey(Key))
                {
                    return GridSetStyleCollection.GetBuiltInStyleDisplayName(Key);
                }

                return Name;
            }
        }

        public GridSetStyle()
        {
            TileColour = Colors.Transparent;
            BackColour = Color.FromRgb(250, 250, 250);
            BorderColour = Color.FromRgb(131, 153, 43);
            BackgroundShape = CellBackgroundShape.Rectangle;
            FontSize = 16; 
            FontName = ThemeFont;
            FontColour = Color.FromRgb(39, 39, 39);
        }

        public static GridSetStyle CreateDefaultStyle()
        {
            return new GridSetStyle() {Key = GridSetStyleCollection.DefaultStyleKey};
        }

        /// <summary>
        /// Copies only the nine listed properties into a fresh instance; state held by the base
        /// class is not carried over.
        /// </summary>
        public GridSetStyle Clone()
        {
            return new GridSetStyle
            {
                Key = Key,
                Name = Name,
                BackColour = BackColour,
                TileColour = TileColour,
                BorderColour = BorderColour,
                FontColour = FontColour,
                FontName = FontName,
                FontSize = FontSize,
                BackgroundShape = BackgroundShape
            };
        }

        /// <summary>
        /// Compares appearance only and ignores Key and Name, so two styles with different keys can
        /// match. FontSize uses exact double equality, and a null argument throws.
        /// </summary>
        public bool Matches(GridSetStyle destinationStyle)
        {
            return BackColour == destinationStyle.BackColour
                   && TileColour == destinationStyle.TileColour
                   && BorderColour == destinationStyle.BorderColour
                   && FontColour == destinationStyle.FontColour
                   && FontName == destinationStyle.FontName
                   && FontSize == destinationStyle.FontSize
                   && BackgroundShape == destinationStyle.BackgroundShape;
        }
    }
}
