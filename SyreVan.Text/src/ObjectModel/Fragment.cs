using System.Xml.Serialization;

namespace SyreVan.Text.ObjectModel
{
    /// <summary>A container for text bases of any level, e.g. to read one from XML.</summary>
    [XmlRoot("f")]
    public class Fragment : TextBase
    {
        public override TextBaseLevel TextBaseLevel
        {
            get { return TextBaseLevel.Document; }
        }

        public override TextBase Clone()
        {
            return CloneChildrenInto(new Fragment());
        }

        protected override bool IsValidChild(TextBase child)
        {
            return true;
        }
    }
}
