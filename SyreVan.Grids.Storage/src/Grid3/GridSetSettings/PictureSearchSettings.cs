/*
 * Holds the ordered list of picture-search keys for a grid set, serialised as PictureSearchKey
 * items, and builds either the plain default list or a list that merges those defaults with the
 * names of available picture-search sources.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Storage.Grid3.GridSetSettings
{
    public class PictureSearchSettings : KeepsUnknownNodesBase
    {
        private static IEnumerable<string> GetDefaultPictureSearchKeys()
        {
            return new[] { "widgit", "sstix#", "mjpcs#", "ssnaps" };
        }

        public static PictureSearchSettings CreateDefault()
        {
            return new PictureSearchSettings
            {
                PictureSearchKeys = GetDefaultPictureSearchKeys().ToList()
            };
        }

        public static PictureSearchSettings CombineWithDefault(IEnumerable<IPictureSearchSource> pictureSearchSources)
        {
            var searchSettings = new PictureSearchSettings();

            // Union keeps first-seen order and drops exact duplicates, so mjpcs# appears once and
            // seven fixed keys lead; source names follow sorted, and any key equal to grid2x
            // ignoring case is removed. For sources zeta and alpha the list ends with alpha, then
            // zeta.
            searchSettings.PictureSearchKeys = GetDefaultPictureSearchKeys()
                .Union(new[] { "mjpcs#", "arasaa", "blissx", "eyegaz" })
                .Union(pictureSearchSources.Select(x => x.Name).OrderBy(x => x))
                .Where(x => x.ToLowerInvariant() != "grid2x")
                .ToList();

           
            return searchSettings;
        }

        [System.Xml.Serialization.XmlArray]
        [System.Xml.Serialization.XmlArrayItem("PictureSearchKey", typeof(string))]
        public List<string> PictureSearchKeys { get; set; }

        public PictureSearchSettings()
        {
            PictureSearchKeys = new List<string>();
        }
    }
}
