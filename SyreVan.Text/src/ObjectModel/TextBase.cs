/*
 * Base of the text tree. Children live in a TextBaseCollection that sets each child's Parent and
 * checks it against IsValidChild. Text is cached as the concatenation of the children. Any change
 * to the children or to a node's properties clears that cache up to the root and raises
 * TextChanged at each level on the way. CanMergeWith asks MustBeAtPosition down the first or last
 * edge of the tree. XML is read and written recursively, with each child element mapped to a type
 * through CreateForElement.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Xml.Serialization;

namespace SyreVan.Text.ObjectModel
{
    /// <summary>
    /// A node of symbol text: a Document holds Paragraphs, a Paragraph SymbolRuns, a SymbolRun TextRuns
    /// and a TextRun Text (UnambiguousText words and SeparatorText spaces and new lines).
    /// The text of a node is the text of its children, joined.
    /// </summary>
    public abstract class TextBase : IXmlSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Only these types are created when reading XML; elements with other names are skipped in
        /// ReadXml.
        /// </summary>
        private static readonly Type[] ElementTypes = { typeof(Document), typeof(Fragment), typeof(Paragraph), typeof(SymbolRun), typeof(TextRun) };

        private string _text;
        private bool _listening;

        protected TextBase()
        {
            // Subscribing here means every node reacts to changes in its own children from the
            // start.
            Children = new TextBaseCollection(this);
            StartListeningToCollectionChanged();
        }

        public event EventHandler TextChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public TextBase Parent { get; internal set; }

        public TextBaseCollection Children { get; }

        public abstract TextBaseLevel TextBaseLevel { get; }

        public virtual string Text
        {
            // A null cache means stale. After a change deep in the tree, only the nodes on the
            // path to the root rebuild their text on the next read, and siblings keep their cached
            // strings.
            get { return _text ?? (_text = string.Concat(Children.Select(c => c.Text))); }
        }

        public abstract TextBase Clone();

        /// <summary>True when the other text base has the same kind, content, symbols and formatting.</summary>
        public virtual bool ContentEquals(TextBase textBase)
        {
            // The type must match exactly, so a Document and a Fragment with equal children are
            // not equal. Children are compared pairwise in order.
            if (textBase == null || textBase.GetType() != GetType() || textBase.Children.Count != Children.Count)
            {
                return false;
            }
            for (var i = 0; i < Children.Count; i++)
            {
                if (!Children[i].ContentEquals(textBase.Children[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A node type that does not override this takes no children, and TextBaseCollection throws
        /// on any insert.
        /// </summary>
        protected virtual bool IsValidChild(TextBase child)
        {
            return false;
        }

        internal bool AcceptsChild(TextBase child)
        {
            return IsValidChild(child);
        }

        /// <summary>Whether this and the following sibling may become one.</summary>
        public virtual bool CanMergeWith(TextBase other)
        {
            // The merging node's own level is passed down to the leaves. Merging is blocked when
            // this node's last leaf must close a node of that level, or when the other node's
            // first leaf must open one.
            return other != null && other.GetType() == GetType()
                && !MustBeAtPosition(TextBaseLevel, TextBasePosition.Last)
                && !other.MustBeAtPosition(TextBaseLevel, TextBasePosition.First);
        }

        /// <summary>
        /// Whether this text base holds text that must stand at the given end of a text base of the given level:
        /// a separator stands alone in its TextRun and SymbolRun, and a new line begins its Paragraph.
        /// </summary>
        public virtual bool MustBeAtPosition(TextBaseLevel level, TextBasePosition position)
        {
            // Only the first or last child is followed at each step, and a node with no children
            // returns false.
            var child = position == TextBasePosition.First ? Children.FirstOrDefault() : Children.LastOrDefault();
            return child != null && child.MustBeAtPosition(level, position);
        }

        public virtual void SetTextStyle(TextStyle source, bool ignoreErrors)
        {
            foreach (var child in Children)
            {
                child.SetTextStyle(source, ignoreErrors);
            }
        }

        public virtual void SetParagraphAlignment(TextAlignment alignment, bool ignoreErrors)
        {
            // This relies on the order of TextBaseLevel. Lower levels reject the call, and higher
            // ones forward it to their children until Paragraph overrides it.
            if (TextBaseLevel < TextBaseLevel.Paragraph)
            {
                if (!ignoreErrors)
                {
                    throw new InvalidOperationException("Only a paragraph has an alignment.");
                }
                return;
            }
            foreach (var child in Children)
            {
                child.SetParagraphAlignment(alignment, ignoreErrors);
            }
        }

        protected void OnTextChanged()
        {
            InvalidateText();
            // The whole chain's cache is cleared before any event fires, so a handler on any
            // ancestor that reads Text sees the new value.
            for (var item = this; item != null; item = item.Parent)
            {
                item.TextChanged?.Invoke(item, EventArgs.Empty);
            }
        }

        internal void InvalidateText()
        {
            for (var item = this; item != null; item = item.Parent)
            {
                item._text = null;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The _listening flag makes start and stop repeatable without attaching the handler twice.
        /// While stopped, TextBaseCollection still clears the cached text, so Text stays correct
        /// even though no TextChanged is raised.
        /// </summary>
        public void StopListeningToCollectionChanged()
        {
            if (_listening)
            {
                Children.CollectionChanged -= OnChildrenChanged;
                _listening = false;
            }
        }

        public void StartListeningToCollectionChanged()
        {
            if (!_listening)
            {
                Children.CollectionChanged += OnChildrenChanged;
                _listening = true;
            }
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnTextChanged();
        }

        protected TextBase CloneChildrenInto(TextBase target)
        {
            foreach (var child in Children)
            {
                // Each child is cloned before Add, so the target gets its own subtree, and the Add
                // goes through the collection's validity check.
                target.Children.Add(child.Clone());
            }
            return target;
        }

        public static TextBase FromString(string text)
        {
            return DocumentController.CreateTextBase(text);
        }

        public static TextBase FromString(string text, ISymbol symbol)
        {
            return DocumentController.CreateTextBase(text, symbol);
        }

        public static bool IsNullOrEmpty(TextBase textBase)
        {
            // This builds the full Text of the node if it is not cached.
            return textBase == null || textBase.Text.Length == 0;
        }

        public static bool IsNullOrWhiteSpace(TextBase textBase)
        {
            return textBase == null || string.IsNullOrWhiteSpace(textBase.Text);
        }

        /// <summary>The empty text base written as the given XML element, or null for another element.</summary>
        internal static TextBase CreateForElement(string elementName)
        {
            // Matching uses the root element name each registered type declares, and the first
            // match wins.
            var type = ElementTypes.FirstOrDefault(t => SerializationHelper.GetRootElementName(t) == elementName);
            return type == null ? null : (TextBase)Activator.CreateInstance(type);
        }

        #region IXmlSerializable Members

        protected virtual void ReadAttributes(XmlReader reader)
        {
        }

        protected virtual void WriteAttributes(XmlWriter writer)
        {
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Attributes are read while the reader is still on the start element, before it moves
            // into the content.
            ReadAttributes(reader);
            if (reader.IsEmptyElement)
            {
                // An empty element has no end tag, so one Read consumes it.
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            // MoveToContent skips whitespace and comments, and the loop ends at the first node
            // that is not an element, which is expected to be the end tag.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                var child = CreateForElement(reader.LocalName);
                if (child == null)
                {
                    // Skip drops an unknown element together with its whole subtree.
                    reader.Skip();
                    continue;
                }
                ((IXmlSerializable)child).ReadXml(reader);
                // The child is filled before it is added, so the events raised while it is read
                // stop at the child, which has no parent yet.
                Children.Add(child);
            }
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            WriteAttributes(writer);
            foreach (var child in Children)
            {
                // The parent writes each child's wrapping element and the child writes only its
                // attributes and content, which matches ReadXml reading attributes from the start
                // tag.
                writer.WriteStartElement(SerializationHelper.GetRootElementName(child.GetType()));
                ((IXmlSerializable)child).WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
