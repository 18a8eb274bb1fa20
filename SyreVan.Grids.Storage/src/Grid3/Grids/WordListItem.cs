/*
 * One word-list entry: rich text, a picture, and grammatical tags for part of speech, person,
 * number and gender. Every property assignment raises a change notification. It keeps its original
 * XML element along with unknown elements and attributes, names its external-file folder from its
 * index in the list, and supports deep cloning and the per-item content comparison that
 * WordList.ContentEquals relies on.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class WordListItem
        : ViewModelBase, IStorageSerializable, IExternalFileHierarchy, IKeepsUnknownNodes
    {
        private TextBase _text;
        private GridImage _image;
        /// <summary>
        /// New items start as Noun, and the grammatical strings start empty, not null.
        /// </summary>
        private PartOfSpeech _partOfSpeech = PartOfSpeech.Noun;
        private string _person = string.Empty;
        private string _number = string.Empty;
        private string _gender = string.Empty;

        #region IStorageSerializable Members

        XElement IStorageSerializable.OriginalElement { get; set; }

        #endregion
        
        #region IKeepUnknownNodes<WordListItem> Members
        [System.Xml.Serialization.XmlIgnore]
        public List<XElement> UnknownElements { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public List<XAttribute> UnknownAttributes { get; set; }
        #endregion

        public const PartOfSpeech DefaultPartOfSpeech = PartOfSpeech.Unknown;

        /// <summary>
        /// The parameterless path builds empty text through DocumentController, so Text is set from
        /// construction onward.
        /// </summary>
        public WordListItem()
            : this(DocumentController.CreateTextBase(string.Empty))
        {
        }

        public WordListItem(TextBase text)
        {
            // Null text is rejected, and the picture always starts as an empty GridImage.
            if (text == null)
                throw new ArgumentNullException();
            Text = text;
            _image = new GridImage();
        }

        public TextBase Text
        {
            get { return _text; }
            set
            {
                _text = value;
                NotifyOfPropertyChange(nameof(Text));
            }
        }

        public GridImage Image
        {
            get { return _image; }
            set
            {
                _image = value;
                NotifyOfPropertyChange(nameof(Image));
            }
        }

        public PartOfSpeech PartOfSpeech
        {
            get { return _partOfSpeech; }
            set 
            { 
                _partOfSpeech = value;
                NotifyOfPropertyChange(nameof(PartOfSpeech));
            }
        }

        public string Person
        {
            get { return _person; }
            set 
            { 
                _person = value;
                NotifyOfPropertyChange(nameof(Person));
            }
        }

        public string Number
        {
            get { return _number; }
            set 
            { 
                _number = value;
                NotifyOfPropertyChange(nameof(Number));
            }
        }

        public string Gender
        {
            get { return _gender; }
            set 
            { 
                _gender = value; 
                NotifyOfPropertyChange(nameof(Gender));
            }
        }

        #region IFolderHierarchy Members

        string IExternalFileHierarchy.GetPathComponent(int? index)
        {
            // Each item needs its position in the list: index 3 gives the folder component
            // wordlist-3, and a null index throws.
            if (index == null)
                throw new ArgumentOutOfRangeException("index");
            return "wordlist-" + index.Value;
        }

        #endregion

        public IEnumerable<GridImage> GetImages()
        {
            // The item's own picture comes first, then the pictures embedded in its text; Image is
            // yielded even when it holds no picture.
            yield return Image;
            foreach (var image in Text.GetImages())
                yield return image;
        }

        public WordListItem Clone()
        {
            // Text and picture are deep-cloned and the grammatical fields copied, but unknown XML
            // nodes and the original element are not carried over.
            return new WordListItem(Text.Clone())
            {
                Image = Image != null ? Image.Clone() : null,
                PartOfSpeech = PartOfSpeech,
                Person = Person,
                Number = Number,
                Gender = Gender,
            };
        }

        public bool ContentEquals(WordListItem item)
        {
            // References are compared ignoring case, and two null references count as equal.
            if (string.Compare(Image.SymbolReference, item.Image.SymbolReference, true) != 0)            
                return false;
            // An embedded file on one side only makes the items differ; when both sides have one,
            // their data must be equal.
            if (Image.File == null && item.Image.File != null ||
                Image.File != null && item.Image.File == null)
                return false;
            if (Image.File != null && item.Image.File != null)
            {
                if (!Image.File.IsDataEqual(item.Image.File))
                    return false;
            }

            // Works on clones, so whatever the extraction does never touches either item's own
            // text.
            if (!DocumentController.ExtractSignificantChild(Text.Clone()).ContentEquals(DocumentController.ExtractSignificantChild(item.Text.Clone())))
                return false;

            if (this.PartOfSpeech != item.PartOfSpeech)
                return false;
            // The grammatical strings use ordinal, case-sensitive comparison.
            if (Person != item.Person)
                return false;
            if (Number != item.Number)
                return false;
            if (Gender != item.Gender)
                return false;

            return true;
        }
    }
}
