/*
 * Picture slot for grid content, holding either an embedded image file or a reference to a library
 * symbol, never both. Callers fill it from a symbol or by setting one side, read it back as a
 * symbol, clone it or compare it by value. Custom XML reading and writing map it to a single text
 * value: either a symbol reference, or the name of an image file that the serialisation context
 * stores beside the document, where equal pictures share one file.
 */
using System.IO;
using System.Xml;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class GridImage : ICustomXmlSerializable
    {
        private string _symbolReference;
        private FileData _file;

        public FileData File
        {
            get { return _file; }
            set
            {
                // Assigning a file clears the reference, but assigning null leaves any reference
                // in place.
                _file = value;
                //we can have one, only, not both
                if (value != null)
                    _symbolReference = null;
            }
        }
        public string SymbolReference
        {
            get { return _symbolReference; }
            set
            {
                // Only a non-empty reference clears the file, so setting null or an empty string
                // keeps a file.
                _symbolReference = value;
                //we can have one, only, not both
                if (!string.IsNullOrEmpty(value))
                    _file = null;
            }
        }

        public bool HasImage
        {
            get { return _file != null || _symbolReference != null; }
        }

        public void Clear()
        {
            _file = null;
            _symbolReference = null;
        }

        public void SetFromSymbol(ISymbol image)
        {
            // The image data is captured before both fields are cleared, and a null symbol just
            // leaves the slot empty.
            byte[] data = null;
            if (image is DataSymbol)
                data = ((DataSymbol)image).ImageData;

            _file = null;
            _symbolReference = null;

            if (image != null)
            {
                if (image is DataSymbol)
                {
                    // A data symbol becomes an embedded file keyed by the extension of its picture
                    // reference; any other symbol is kept only as a reference.
                    File = FileData.FromBytes(Path.GetExtension(image.PictureReference), data);
                }
                else
                {
                    SymbolReference = image.PictureReference;
                }
            }
        }

        public ISymbol GetSymbol()
        {
            {
                // An embedded file takes precedence, and an empty reference yields null rather
                // than a LibrarySymbol.
                var f = _file;
                if (f != null)
                    return f.GetSymbol();
            }
            {
                var s = _symbolReference;
                if (!string.IsNullOrEmpty(s))
                    return new LibrarySymbol(s);
            }

            return null;
        }

        public GridImage Clone()
        {
            // The file is cloned, while the reference string can be shared because strings are
            // immutable.
            return new GridImage
            {
                _file = _file != null ? _file.Clone() : null,
                _symbolReference = _symbolReference
            };
        }

        public override string ToString()
        {
            if (File != null)
                return "File { " + File.FileName + " }";
            else if (!string.IsNullOrEmpty(SymbolReference))
                return "SymbolReference { " + SymbolReference + " }";
            else
                return "No Picture";
        }

        void ICustomXmlSerializable.ReadXml(XmlReader reader, DeserializationContext context)
        {
            //Are we in the central or hard coded library?
            var pictureReference = reader.Value;

            // When a text value is present, the reader is advanced past that text node.
            if (!string.IsNullOrEmpty(pictureReference))
                reader.Read();
            var reference = new SymbolReference(pictureReference);
            if (reference.IsDefined)
            {
                // Library references and values containing a colon stay as references; any other
                // defined value is treated as a file path relative to the document and loaded
                // through the context.
                if (reference.IsLibraryReference || pictureReference.Contains(":"))
                    SymbolReference = pictureReference;
                else
                    File = context.LoadExternalFile(pictureReference);
            }
        }

        void ICustomXmlSerializable.WriteXml(XmlWriter writer, SerializationContext context)
        {
            if (File != null)
            {
                //image is already part of the external hierarchy
                var folder = context.GetFullPath(string.Empty);
                // Scans files already registered under the current folder; a match is the same
                // FileData instance, or one with equal data when either side has changed.
                foreach (var ef in context.ExternalFiles)
                {
                    if (ef.FileName.StartsWith(folder))
                    {
                        var f = ef.Value as FileData;
                        if (File == f || 
                            ((File.HasChanged || ef.HasChanged) && (f != null && f.IsDataEqual(File))))
                        {
                            // Writes the path relative to the folder and adopts the existing
                            // instance, so equal pictures end up sharing one stored file.
                            writer.WriteValue(ef.FileName.Substring(folder.Length));
                            File = f;
                            return;
                        }
                    }
                }

                //e.g. a PNG which has been read from disk but not resaved will have a real 
                //file name as the main file name e.g. 
                //Children/Car.png
                //Make sure that it we get a more generic name e.g.
                //Children/Car.img

                if (File.FileExtension != File.FileName)
                    File = FileData.FromBytes(File.FileExtension, File.Data);

                // With no match, the file is registered as a new external file and only its
                // extension is written.
                context.AddExternalFile(File);
                writer.WriteValue(File.FileExtension);
            }
            else
           {
                // Without a file, the reference is written, or an empty string when there is none.
                writer.WriteValue(SymbolReference ?? string.Empty);
            }

        }

        #region Equality

        public override bool Equals(object obj)
        {
            var other = obj as GridImage;
            if (other == null)
                return false;

            // Both the file and the reference must be equal by object.Equals; GetHashCode hashes
            // the same two fields, so the two stay consistent.
            return Equals(_file, other._file) && Equals(_symbolReference, other._symbolReference);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.HashObjects(_file, _symbolReference);
        }
        #endregion
    }
}
