/*
 * Holds a picture's bytes, given outright or read from a stream factory the first time ImageData
 * is asked for. GetStream, cloning and content comparison all go through that property, so any of
 * them triggers the read.
 */
using System;
using System.IO;
using System.Linq;
using SyreVan.IO;

namespace SyreVan.Symbols
{
    /// <summary>
    /// A picture held as data (an embedded image, a photo, a downloaded picture). The picture
    /// reference is a file name or just an extension, which tells the picture's format. Data given
    /// as a stream source is read when first needed.
    /// </summary>
    public class DataSymbol : ISymbol
    {
        private readonly object _lock = new object();
        private Func<Stream> _getStream;
        private byte[] _imageData;

        public DataSymbol(byte[] imageData, string pictureReference = null)
        {
            _imageData = imageData;
            PictureReference = pictureReference;
        }

        public DataSymbol(Func<Stream> getStream, string pictureReference)
        {
            _getStream = getStream;
            PictureReference = pictureReference;
        }

        /// <summary>
        /// Skin tone is always None, so handlers are dropped and never called.
        /// </summary>
        public event EventHandler SkinToneChanged
        {
            add { }
            remove { }
        }

        public string PictureReference { get; }

        public SkinTone SkinTone => SkinTone.None;

        public byte[] ImageData
        {
            get
            {
                lock (_lock)
                {
                    // The factory is dropped after a read so it is not called again, and a null
                    // stream leaves ImageData null from then on. If the factory throws, it is kept
                    // and the next access tries again.
                    if (_imageData == null && _getStream != null)
                    {
                        using (Stream stream = _getStream())
                        {
                            _imageData = stream?.ToBytes();
                        }
                        _getStream = null;
                    }
                    return _imageData;
                }
            }
        }

        public Stream GetStream()
        {
            byte[] data = ImageData;
            // Each call gives a new read-only stream over the cached array, so readers cannot
            // change the cached bytes.
            return data == null ? null : new MemoryStream(data, false);
        }

        public virtual DataSymbol WithPictureReference(string pictureReference)
        {
            // The new symbol shares this one's byte array rather than copying it.
            return new DataSymbol(ImageData, pictureReference);
        }

        public virtual ISymbol Clone()
        {
            return WithPictureReference(PictureReference);
        }

        public bool ContentEquals(ISymbol symbol)
        {
            if (ReferenceEquals(this, symbol))
                return true;
            if (!(symbol is DataSymbol other))
                return false;
            byte[] data = ImageData;
            byte[] otherData = other.ImageData;
            // Only the bytes count, not PictureReference; two symbols that have no data are equal.
            return data == null ? otherData == null : otherData != null && data.SequenceEqual(otherData);
        }
    }
}
