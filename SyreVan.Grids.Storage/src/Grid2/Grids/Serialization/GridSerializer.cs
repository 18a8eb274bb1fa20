/*
 * Maps a grid to its "grid" XML element and back. Reading parses the workspace attributes, scalar
 * settings and a required "background" child, loads a background image file when the style asks
 * for one, and then hands the commands, cells and cues to their own serializers. Writing updates
 * the same values in place inside the original or new element, then replaces the commands and
 * cells sub-elements. The licence key is read before the cells and passed to the cell serializer
 * in both directions, and the data serializer passed in at construction is used for background and
 * cell file loading.
 */
using SyreVan.Common;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class GridSerializer : StorageSerializerBase<Grid>
    {
        /// <summary>
        /// Loads files stored next to the grid; it is passed on to the cell serializer and used for
        /// the background image.
        /// </summary>
        private readonly LocalStorageSaveableDataSerializer _localStorageSaveableDataSerializer;

        public override string ElementName => "grid";
    
        public GridSerializer(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer)
        {
            _localStorageSaveableDataSerializer = localStorageSaveableDataSerializer;
        }

        protected override Grid DeserializeInternal(XElement element)
        {
            var grid = new Grid();
            
            // Both workspace attributes must be present; if either is missing, both keep their
            // default values.
            if (element.Attribute(XmlConstants.WorkspaceX) != null && element.Attribute(XmlConstants.WorkspaceY) != null)
            {
                grid.WorkspaceX = int.Parse(element.Attribute(XmlConstants.WorkspaceX).Value);
                grid.WorkspaceY = int.Parse(element.Attribute(XmlConstants.WorkspaceY).Value);
            }

            // A missing licence key is read as null rather than an empty string, and is then
            // handed to the cell serializer.
            grid.LicenceKey = element.GetElementStringValue(XmlConstants.LicenceKey, null);
            // The rows and cols children are required: a missing one makes Element return null and
            // this line throws.
            grid.Rows = Convert.ToInt32(element.Element(XmlConstants.Rows).Value);
            grid.Cols = Convert.ToInt32(element.Element(XmlConstants.Columns).Value);

            // The symbol grid row count is optional and keeps its default when absent.
            if (element.Element(XmlConstants.SymbolGridRows) != null)
            {
                grid.SymbolGridRows = Convert.ToInt32(element.Element(XmlConstants.SymbolGridRows).Value);
            }

            grid.SelfClosing = element.GetElementBoolValue(XmlConstants.SelfClosing, false);
            grid.TitleBarText = element.GetElementStringValue(XmlConstants.TitleBarText, string.Empty);
            grid.CustomBlockScan = element.GetElementBoolValue(XmlConstants.CustomBlockScan, false);
            // A missing prediction source falls back to the word list; the stored integer is cast
            // straight to the enum.
            grid.PredictionSource = (GridPredictionSource)element.GetElementIntValue(XmlConstants.PredictionSource, (int)GridPredictionSource.WordList);
            // A missing ratio reads as 0.0.
            grid.OskCellRatio = element.GetElementDoubleValue(XmlConstants.OskCellRatio, default);

            // Parse background
            var backgroundElement = element.Element(XmlConstants.Background);
            // The background element and its integer style attribute are required, and the integer
            // is cast directly to the style enum.
            grid.BackgroundStyle = (GridBackgroundStyle)int.Parse(backgroundElement.Attribute(XmlConstants.BackgroundStyle).Value);
            grid.BackgroundColour1 = backgroundElement.GetElementOleColorValue(XmlConstants.BackgroundColour1, Colors.White);
            grid.BackgroundColour2 = backgroundElement.GetElementOleColorValue(XmlConstants.BackgroundColour2, Colors.White);

            // Tiling and the image file are read only for the image style; for other styles these
            // properties keep their defaults.
            if (grid.BackgroundStyle == GridBackgroundStyle.Image)
            {
                grid.TileBackgroundImage = backgroundElement.GetElementBoolValue(XmlConstants.TileBackgroundImage, false);
                // The file name is "gridback." plus the stored extension, e.g. a "picformat" of
                // "png" loads "gridback.png".
                grid.BackgroundImage = _localStorageSaveableDataSerializer.LoadFile($"gridback.{backgroundElement.GetElementStringValue(XmlConstants.BackgroundImageFileExtension, string.Empty)}");
            }

            // Cells are read after the licence key because their serializer needs it; each
            // collection looks for its own child element under the grid element.
            grid.Commands = new CommandCollectionSerializer().Deserialize(element);
            grid.Cells = new CellCollectionSerializer(_localStorageSaveableDataSerializer, grid.LicenceKey).Deserialize(element);
            grid.Cues = new CueCollectionSerializer().Deserialize(element);

            return grid;
        }

        /// <summary>
        /// Writes into the element picked by the base Serialize, so elements and attributes not
        /// named here stay unchanged.
        /// </summary>
        protected override void SerializeInternal(Grid value, XElement element)
        {
            element.ReplaceAttributeValue(XmlConstants.WorkspaceX, value.WorkspaceX);
            element.ReplaceAttributeValue(XmlConstants.WorkspaceY, value.WorkspaceY);
            element.ReplaceElementValue(XmlConstants.LicenceKey, value.LicenceKey, true);
            element.ReplaceElementValue(XmlConstants.Rows, value.Rows, false);
            element.ReplaceElementValue(XmlConstants.Columns, value.Cols, false);
            // A row count of zero or less is passed as null instead of the number.
            element.ReplaceElementValue(XmlConstants.SymbolGridRows, value.SymbolGridRows > 0 ? value.SymbolGridRows : (int?)null, true);
            element.ReplaceElementValue(XmlConstants.SelfClosing, value.SelfClosing, false);
            element.ReplaceElementValue(XmlConstants.TitleBarText, value.TitleBarText);
            element.ReplaceElementValue(XmlConstants.CustomBlockScan, value.CustomBlockScan, false);
            element.ReplaceElementValue(XmlConstants.PredictionSource, value.PredictionSource, false);
            element.ReplaceElementValue(XmlConstants.OskCellRatio, value.OskCellRatio, false);

            // The background element is reused if present, so other content inside it stays.
            var backgroundElement = element.FindOrCreateElement(XmlConstants.Background);
            backgroundElement.ReplaceAttributeValue(XmlConstants.BackgroundStyle, value.BackgroundStyle);
            backgroundElement.ReplaceElementOleColorValue(XmlConstants.BackgroundColour1, value.BackgroundColour1, false);
            backgroundElement.ReplaceElementOleColorValue(XmlConstants.BackgroundColour2, value.BackgroundColour2, false);
            backgroundElement.ReplaceElementValue(XmlConstants.TileBackgroundImage, value.TileBackgroundImage, false);
            // The extension is written without its leading dot, matching the name built on read.
            backgroundElement.ReplaceElementValue<string>(XmlConstants.BackgroundImageFileExtension, GetBackgroundImageFileExtension(value), true);

            // An empty command list is passed as null rather than as an empty collection.
            element.ReplaceElement(new CommandCollectionSerializer(), value.Commands.Any() ? value.Commands : null);
            element.ReplaceElement(new CellCollectionSerializer(_localStorageSaveableDataSerializer, value.LicenceKey), value.Cells);
        }
        
        /// <summary>
        /// Drops the first character of FileExtension, e.g. ".png" becomes "png"; with no image or
        /// an empty file name it returns an empty string.
        /// </summary>
        private static string GetBackgroundImageFileExtension(Grid value)
        {
            return value.BackgroundImage is not null && !string.IsNullOrEmpty(value.BackgroundImage.FileName)
                ? value.BackgroundImage.FileExtension.Remove(0, 1) : string.Empty;
        }

        /// <summary>
        /// The workspace values and the background style are attributes; every other name is a
        /// child element.
        /// </summary>
        private static class XmlConstants
        {
            public const string WorkspaceX = "workspace_x";
            public const string WorkspaceY = "workspace_y";
            public const string LicenceKey = "licencekey";
            public const string Rows = "rows";
            public const string Columns = "cols";
            public const string SymbolGridRows = "symbolgridrows";
            public const string SelfClosing = "selfclosing";
            public const string TitleBarText = "titlebartext";
            public const string CustomBlockScan = "customblockscan";
            public const string PredictionSource = "predictionsource";
            public const string OskCellRatio = "oskcellratio";
            
            public const string Background = "background";
            public const string BackgroundStyle = "style";
            public const string BackgroundColour1 = "backcolour";
            public const string BackgroundColour2 = "backcolour2";
            public const string TileBackgroundImage = "tilepicture";
            public const string BackgroundImageFileExtension = "picformat";
        }
    }
}
