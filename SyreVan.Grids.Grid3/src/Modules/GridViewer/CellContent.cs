/*
 * Defines the view models shown in grid cells. Each one carries a caption and an image symbol and
 * raises a property-change notification when either is set. Plain content compares by value and
 * has one shared empty instance whose caption always reads as null. The contact and word-list
 * variants wrap a storage model and keep the caption and image in step with it. Contacts do this
 * through explicit Update calls that also write the new values back into the model. Word-list
 * items do it by listening to the model's own change notifications.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Symbols;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer
{
    public abstract class CellContentBase : ViewModelBase
    {
        private string _caption;
        private ISymbol _image;

        /// <summary>
        /// Virtual so derived content can report true; no type shown here overrides it.
        /// </summary>
        public virtual bool IsAutoContentNavigator => false;

        public virtual string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                NotifyOfPropertyChange(nameof(Caption));
            }
        }

        public virtual ISymbol Image
        {
            get => _image;
            // Only derived content can replace the image, and each replacement raises a change
            // notification for Image.
            protected set
            {
                _image = value;
                NotifyOfPropertyChange(nameof(Image));
            }
        }

        /// <summary>
        /// Writes the fields directly, so construction raises no notifications and skips any
        /// overridden Caption setter.
        /// </summary>
        protected CellContentBase(string caption, ISymbol image) : this()
        {
            _caption = caption;
            _image = image;
        }

        protected CellContentBase()
        {
        }
    }

    public class CellContent : CellContentBase
    {
        public static CellContent Empty => EmptyCellContent.Instance;

        public CellContent(string caption, ISymbol image) : base(caption, image) { }

        /// <summary>
        /// Equal when the captions match as strings and the images are the same reference, because
        /// == on the interface type ISymbol compares references. A CellContent with a null caption
        /// and a null image therefore equals Empty.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as CellContent;
            if (other == null)
                return false;

            return other.Caption == Caption && other.Image == Image;
        }

        /// <summary>
        /// Concatenates the decimal hash codes of the non-null caption and image and hashes that
        /// string, so contents that are equal under Equals hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var text = string.Empty;

            if (Caption != null)
                text += Caption.GetHashCode().ToString();

            if (Image != null)
                text += Image.GetHashCode().ToString();

            return text.GetHashCode();
        }
    }

    public class EmptyCellContent : CellContent
    {
        private static EmptyCellContent _emptyCellContent;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static EmptyCellContent Instance => _emptyCellContent ?? (_emptyCellContent = new EmptyCellContent());

        /// <summary>
        /// The getter ignores any stored value and always returns null, so a caption assigned to
        /// the empty instance still raises a notification but never shows.
        /// </summary>
        public override string Caption
        {
            get => null;
            set => base.Caption = value;
        }

        private EmptyCellContent() : base(null, null) { }
    }

    public class ContactCellContent : CellContentBase
    {
        public Contact Model { get; private set; }

        public string Address => Model.Address;
        public ContactAddressType AddressType => Model.AddressType;

        /// <summary>
        /// Copies changed source values into the wrapped Contact and into the displayed caption and
        /// image. Returns true if the id, name or image changed. A null id is skipped, but a null
        /// displayName or symbol is applied.
        /// </summary>
        public bool Update(string displayName, ISymbol symbol, string id)
        {
            var haveChanges = false;

            if (id != null && Model.Id != id)
            {
                // Not likely nullified by the source.
                Model.Id = id;
                haveChanges = true;
            }

            if (Model.DisplayName != displayName)
            {
                Caption = Model.DisplayName = displayName;
                haveChanges = true;
            }

            var previousSymbol = GridImageResolver.ResolveImage(Model.Image);
            // Tested from both sides so that a null on either side never has ContentEquals called
            // on it. Both null counts as unchanged; one null counts as changed when the non-null
            // side reports inequality.
            if (((previousSymbol != null && !previousSymbol.ContentEquals(symbol)) || (symbol != null && !symbol.ContentEquals(previousSymbol))))
            {
                Model.Image.SetFromSymbol(symbol);
                // The shown image is re-resolved from the updated model and wrapped in a new
                // ContactSymbol, as the constructor does, rather than using symbol as given.
                Image = new ContactSymbol(GridImageResolver.ResolveImage(Model.Image));
                haveChanges = true;
            }

            return haveChanges;
        }

        public ContactCellContent(Contact contact) : base(contact.DisplayName, new ContactSymbol(GridImageResolver.ResolveImage(contact.Image))) { Model = contact; }
    }

    public class WordListCellContent : CellContentBase, Collections.Generic.ISynchronisingViewModel<Storage.Grid3.Grids.WordListItem>
    {
        public Storage.Grid3.Grids.WordListItem Model { get; }

        public WordListCellContent(Storage.Grid3.Grids.WordListItem model) : base(model.Text.Text, GridImageResolver.ResolveImage(model.Image))
        {
            Model = model;
            // Keeps Caption and Image in step with later model changes; the remove delegate is
            // passed alongside so the handler can be detached.
            AddDisposableEventHandler<PropertyChangedEventHandler>(
                h => Model.PropertyChanged += h,
                h => Model.PropertyChanged -= h,
                HandlePropertyChanged);
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields only the member names "Image" and "Text"; any other property change is
            // ignored.
            if (e.PropertyName == nameof(Model.Image))
                Image = GridImageResolver.ResolveImage(Model.Image);
            else if (e.PropertyName == nameof(Model.Text))
                Caption = Model.Text.Text;
        }
    }
}
