using System.Xml.Serialization;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Text.ObjectModel
{
    [XmlRoot("d")]
    public class Document : TextBase
    {
        public Document()
        {
        }

        /// <param name="forSentences">Starts the document with an empty paragraph, ready for text to be typed into.</param>
        public Document(bool forSentences)
        {
            if (forSentences)
            {
                DocumentController.MergeChildren(this);
            }
        }

        public override TextBaseLevel TextBaseLevel
        {
            get { return TextBaseLevel.Document; }
        }

        public override TextBase Clone()
        {
            return CloneChildrenInto(new Document());
        }

        protected override bool IsValidChild(TextBase child)
        {
            return child is Paragraph;
        }

        /// <summary>Adds the text bases at the end of the document.</summary>
        public void Append(params TextBase[] textBases)
        {
            foreach (var textBase in textBases)
            {
                DocumentController.Insert(this, Text.Length, textBase);
            }
        }

        /// <summary>A new document holding a copy of the text base.</summary>
        public static Document FromTextBase(TextBase textBase)
        {
            var document = new Document();
            if (textBase != null)
            {
                document.Append(textBase.Clone());
            }
            return document;
        }
    }
}
