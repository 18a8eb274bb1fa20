/*
 * Presents a picture file as a symbol: its path is both the reference and the source of its
 * stream, and it has no skin tone.
 */
using System.IO;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Common
{
    /// <summary>A picture held in a file outside any symbol library, named by its path.</summary>
    public class FileSymbol : ISymbol
    {
        public FileSymbol(string path)
        {
            PictureReference = path;
        }

        /// <summary>
        /// Skin tone is always None, so handlers are dropped and the event never fires.
        /// </summary>
        public event EventHandler SkinToneChanged
        {
            add { }
            remove { }
        }

        public string PictureReference { get; }

        public SkinTone SkinTone => SkinTone.None;

        /// <summary>
        /// Null when the file is missing; otherwise each read opens a new stream for the caller to
        /// dispose.
        /// </summary>
        public virtual Stream PictureStream => File.Exists(PictureReference) ? File.OpenRead(PictureReference) : null;

        public virtual ISymbol Clone() => new FileSymbol(PictureReference);

        /// <summary>
        /// Subclasses match only their own type, and paths compare ignoring case, so "A.png" equals
        /// "a.PNG".
        /// </summary>
        public virtual bool ContentEquals(ISymbol symbol)
            => symbol is FileSymbol other && other.GetType() == GetType() && string.Equals(other.PictureReference, PictureReference, StringComparison.OrdinalIgnoreCase);
    }
}
