/*
 * Reads and writes one cell element: the x and y position attributes, layout and behaviour
 * elements, caption and tooltip as CDATA, commands, style and picture. Read defaults match the
 * values the write path turns into null: MagnifyX and MagnifyY of 1, DirectActivate of 0 and
 * AutoContent None. When a licence key is present, picture text passes through GridImageEncryption
 * on both paths. Picture file data is loaded through the data serializer under a name built from
 * the cell position.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class CellSerializer : StorageSerializerBase<Cell>
    {
        private readonly LocalStorageSaveableDataSerializer _localStorageSaveableDataSerializer;
        private readonly string _licenceKey;

        public override string ElementName
        {
            get { return CellSerializer.XmlConstants.Cell; }
        }

        public CellSerializer(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer, string licenceKey)
        {
            _localStorageSaveableDataSerializer = localStorageSaveableDataSerializer;
            _licenceKey = licenceKey;
        }

        protected override Cell DeserializeInternal(XElement element)
        {
            var cell = new Cell();
            try
            {
                // x and y are required: a missing attribute or a non-numeric value throws, and the
                // catch below wraps it.
                cell.X = Convert.ToInt32(element.Attribute(CellSerializer.XmlConstants.X).Value);
                cell.Y = Convert.ToInt32(element.Attribute(CellSerializer.XmlConstants.Y).Value);
                cell.MagnifyX = element.GetElementIntValue(CellSerializer.XmlConstants.MagnifyX, 1);
                cell.MagnifyY = element.GetElementIntValue(CellSerializer.XmlConstants.MagnifyY, 1);
                cell.ScanBlock = element.GetElementIntValue(CellSerializer.XmlConstants.ScanBlock, 1);
                cell.Hidden = element.GetElementBoolValue(CellSerializer.XmlConstants.Hidden, false);
                cell.DirectActivate = element.GetElementIntValue(CellSerializer.XmlConstants.DirectActivate, 0); 
                cell.StylePreset = element.GetElementStringValue(CellSerializer.XmlConstants.StylePreset, null);
                cell.AutoContentType = element.GetElementEnumValue(CellSerializer.XmlConstants.AutoContent, CellAutoContent.None);
                cell.Caption = element.GetElementStringValue(XmlConstants.Caption, null);
                cell.Tooltip = element.GetElementStringValue(XmlConstants.Tooltip, null);
                cell.Commands = new CommandCollectionSerializer().Deserialize(element);
                var pictureFileName = (string)null;
                // With no licence key, only the plain picture element is read.
                if (string.IsNullOrEmpty(_licenceKey))
                {
                    pictureFileName = element.GetElementStringValue(XmlConstants.Picture, null);
                }
                else
                {
                    // With a key, protectedpicture is preferred and picture is the fallback;
                    // whichever is found is decrypted with the key.
                    var encPictureFileName = element.GetElementStringValue(XmlConstants.ProtectedPicture, null);
                    if (string.IsNullOrEmpty(encPictureFileName))
                    {
                        encPictureFileName = element.GetElementStringValue(XmlConstants.Picture, null);
                    }
                    if (!string.IsNullOrEmpty(encPictureFileName))
                    {
                        pictureFileName = GridImageEncryption.DecryptString(encPictureFileName, _licenceKey);
                    }
                }
                if (!string.IsNullOrEmpty(pictureFileName))
                {
                    // The loader builds names as x-y.suffix, for example 3-5.png for cell (3,5)
                    // given png. X and Y are already set here, so the closure uses the cell's
                    // final position.
                    cell.Image = GridImageSerializer.Deserialize(pictureFileName, x => _localStorageSaveableDataSerializer.LoadFile(FormatPictureFileName(cell.X, cell.Y, x)));
                }
                cell.Style = new CellStyleSerializer().Deserialize(element);
                return cell;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the cell position read so far, and the original
                // exception as the inner exception.
                throw new Exception(string.Format("Error reading cell ({0},{1}).", cell.X, cell.Y), ex);
            }
        }

        private static string FormatPictureFileName(int x, int y, string picture)
        {
            return string.Format("{0}-{1}.{2}", x, y, picture);
        }

        protected override void SerializeInternal(Cell value, XElement element)
        {
            element.ReplaceAttributeValue(CellSerializer.XmlConstants.X, value.X);
            element.ReplaceAttributeValue(CellSerializer.XmlConstants.Y, value.Y);            
            // Default magnify values are passed as null with the flag true. DirectActivate,
            // AutoContent, StylePreset and the CDATA fields follow the same pattern for their
            // default or empty values.
            element.ReplaceElementValue(CellSerializer.XmlConstants.MagnifyX, value.MagnifyX == 1 ? (int?)null : value.MagnifyX, true);
            element.ReplaceElementValue(CellSerializer.XmlConstants.MagnifyY, value.MagnifyY == 1 ? (int?)null : value.MagnifyY, true);
            // ScanBlock and Hidden always pass their actual value with the flag false, even when
            // it equals the read default.
            element.ReplaceElementValue(CellSerializer.XmlConstants.ScanBlock, value.ScanBlock, false);
            element.ReplaceElementValue(CellSerializer.XmlConstants.Hidden, value.Hidden, false);
            element.ReplaceElementValue(CellSerializer.XmlConstants.DirectActivate, value.DirectActivate == 0 ? (int?)null : value.DirectActivate, true);
            element.ReplaceElementValue(CellSerializer.XmlConstants.AutoContent, value.AutoContentType == CellAutoContent.None ? (CellAutoContent?)null : value.AutoContentType, true);
            element.ReplaceElementValue(CellSerializer.XmlConstants.StylePreset, value.StylePreset, true);
            element.ReplaceElement(new CellStyleSerializer(), value.Style);
            element.ReplaceElementContent(XmlConstants.Caption, !string.IsNullOrEmpty(value.Caption) ? new XCData(value.Caption) : null, true);
            element.ReplaceElementContent(XmlConstants.Tooltip, !string.IsNullOrEmpty(value.Tooltip) ? new XCData(value.Tooltip) : null, true); 
            // The callback reduces a picture file name to its extension without the dot, so
            // 3-5.png gives png. This matches the suffix the read path appends after x-y.
            var textToEncrypt = GridImageSerializer.Serialize(value.Image, x => Path.GetExtension(x).Replace(".", string.Empty));
            // Encryption is skipped when there is no key or no text. The encrypted text is stored
            // under picture, not protectedpicture, and the read path accepts it through its
            // fallback to picture.
            element.ReplaceElementValue(XmlConstants.Picture, string.IsNullOrEmpty(_licenceKey) || string.IsNullOrEmpty(textToEncrypt) ? textToEncrypt : GridImageEncryption.EncryptString(textToEncrypt, _licenceKey), true);            
            // An empty or null command collection is passed as null.
            element.ReplaceElement(new CommandCollectionSerializer(), (value.Commands != null && value.Commands.Any()) ? value.Commands : null);
        }

        private static class XmlConstants
        {
            public const string Cell = "cell";
            public const string X = "x";
            public const string Y = "y";
            public const string Caption = "caption";
            public const string Tooltip = "tooltip";
            public const string Picture = "picture";
            public const string ProtectedPicture = "protectedpicture";
            public const string MagnifyX = "magnifyx";
            public const string MagnifyY = "magnifyy";
            public const string ScanBlock = "scanblock";
            public const string Hidden = "hidden";
            public const string DirectActivate = "directactivate";
            public const string AutoContent = "autocell";
            public const string StylePreset = "stylepreset";
        }
    }
}
