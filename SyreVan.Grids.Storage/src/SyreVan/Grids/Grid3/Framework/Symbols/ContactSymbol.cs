/*
 * Wraps another symbol and adds a border colour and an optional border symbol; each setter calls
 * NotifyOfPropertyChange with its own property name. The constructor unwraps a ContactSymbol
 * argument, so a wrapper never holds another wrapper, and PictureReference passes straight through
 * to the inner symbol. The border symbol, its default flag and its rotation are meant to change
 * together through SetBorderSymbol, since two of those setters are private.
 */
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Grid3.Framework.Symbols
{
    public class ContactSymbol : ViewModelBase, ISymbol
    {
        #region Fields

        private ISymbol _innerSymbol;
        private Color _borderColor;
        private ISymbol _borderSymbol;
        private bool _borderSymbolIsDefault;
        private bool _rotateBorderSymbol;

        #endregion

        #region Events

        public event EventHandler SkinToneChanged;

        #endregion

        #region Properties

        public ISymbol InnerSymbol
        {
            get { return _innerSymbol; }
            set
            {
                _innerSymbol = value;
                NotifyOfPropertyChange("InnerSymbol");
            }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                NotifyOfPropertyChange("BorderColor");
            }
        }

        public ISymbol BorderSymbol
        {
            get { return _borderSymbol; }
            private set
            {
                // Replacing one LibrarySymbol with another that has the same PictureReference is
                // ignored, and NotifyOfPropertyChange is not called; any other pair, including
                // null on either side, is stored and announced.
                var newLibrarySymbol = value as LibrarySymbol;
                var oldLibrarySymbol = _borderSymbol as LibrarySymbol;
                if (newLibrarySymbol != null && oldLibrarySymbol != null && oldLibrarySymbol.PictureReference == newLibrarySymbol.PictureReference)
                    return;

                _borderSymbol = value;
                NotifyOfPropertyChange("BorderSymbol");
            }
        }

        public bool BorderSymbolIsDefault
        {
            get { return _borderSymbolIsDefault; }
            set
            {
                _borderSymbolIsDefault = value;
                NotifyOfPropertyChange("BorderSymbolIsDefault");
            }
        }

        public bool RotateBorderSymbol
        {
            get { return _rotateBorderSymbol; }
            private set
            {
                _rotateBorderSymbol = value;
                NotifyOfPropertyChange("RotateBorderSymbol");
            }
        }

        #endregion

        public void SetBorderSymbol(ISymbol symbol, bool isDefault, bool rotate = false)
        {
            // The lock on this instance only orders concurrent SetBorderSymbol calls, so two
            // callers cannot interleave the three values; notifications are raised while the lock
            // is held.
            lock (this)
            {
                BorderSymbol = symbol;
                BorderSymbolIsDefault = isDefault;
                RotateBorderSymbol = rotate;
            }
        }

        #region ISymbol Implementation

        public string PictureReference
        {
            get
            {
                return InnerSymbol == null ? null : InnerSymbol.PictureReference;
            }
        }

        public bool ShowPlaceholder
        {
            get
            {
                // True for a null inner symbol as well as for any kind other than LibrarySymbol
                // and DataSymbol.
                return !(InnerSymbol is LibrarySymbol) && !(InnerSymbol is DataSymbol);
            }
        }

        #endregion

        public ContactSymbol(ISymbol symbol)
        {
            var contactSymbol = symbol as ContactSymbol;
            // Passing a ContactSymbol copies its inner symbol but not its border settings.
            InnerSymbol = contactSymbol == null ? symbol : contactSymbol.InnerSymbol;

            BorderColor = Colors.Transparent;
            BorderSymbol = null;
        }

        #region ISymbol

        public SyreVan.Symbols.SymbolLibraryService.KnownPictureLibraries SourceLibrary
        {
            get { return default(SyreVan.Symbols.SymbolLibraryService.KnownPictureLibraries); }
        }

        public SkinTone SkinTone
        {
            get { return default(SkinTone); }
        }

        public ISymbol Clone()
        {
            // The clone starts again with a transparent border and no border symbol.
            return new ContactSymbol(InnerSymbol);
        }

        public bool ContentEquals(ISymbol symbol)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
