/*
 * Describes one automatic replacement: the text to match and the TextBase to put in its place.
 * Setting Original also caches a lower-cased form, a lower-cased trimmed form and the length.
 * These cached values are marked XmlIgnore, so XmlSerializer writes only Original and Replacement.
 */
using System.Xml.Serialization;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.TextProcessing.TextReplacement
{
    public class AutoReplacement
    {
        private string _original = string.Empty;

        public string Original
        {
            get { return _original; }
            set
            {
                // A null value sets both cached strings to null and the length to 0.
                _original = value;
                OriginalLowerCase = (value == null ? null : value.ToLowerInvariant());
                OriginalLowerCaseTrimmed = (value == null ? null : value.ToLowerInvariant().Trim());
                OriginalLength = (value == null ? 0 : value.Length);
            }
        }
        [XmlIgnore]
        public string OriginalLowerCase { get; private set; }
        [XmlIgnore]
        public string OriginalLowerCaseTrimmed { get; private set; }
        [XmlIgnore]
        public int OriginalLength { get; private set; }

        public TextBase Replacement { get; set; }
    }
}
