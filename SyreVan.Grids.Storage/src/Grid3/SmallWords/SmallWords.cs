/*
 * Maps a smallwords XML root whose repeated word elements become Words, which starts as an empty
 * list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.SmallWords
{
    [XmlRoot("smallwords")]
    public class SmallWords
    {
        [XmlElement("word", typeof(string))]
        public List<string> Words { get; set; }
        public SmallWords()
        {
            Words = new List<string>();
        }
    }
}
