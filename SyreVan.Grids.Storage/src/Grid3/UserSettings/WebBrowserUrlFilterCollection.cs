/*
 * Holds URL filter fragments and checks a URL against them by case-insensitive substring matching.
 * A blacklist allows a URL unless some fragment occurs in it, and a whitelist allows it only if
 * one does. An empty list therefore allows everything as a blacklist and nothing as a whitelist.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class WebBrowserUrlFilterCollection : Collection<string>, IStorageSerializable
    {
        XElement IStorageSerializable.OriginalElement { get; set; }

        protected override void InsertItem(int index, string item)
        {
            // Null, empty and whitespace filters are dropped silently, so Add may leave Count
            // unchanged.
            if (!string.IsNullOrWhiteSpace(item))
            {
                base.InsertItem(index, item);
            }
        }

        public bool Evaluate(string urlToTest, WebBrowserUrlFilterType filterType)
        {
            switch (filterType)
            {
                case WebBrowserUrlFilterType.Blacklist:
                    // Example: the fragment news matches a URL containing NEWS, because both sides
                    // are lower-cased before the Contains test.
                    if (this.Any(url => urlToTest.ToLower().Contains(url.ToLower())))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                    
                case WebBrowserUrlFilterType.Whitelist:
                    if (this.Any(url => urlToTest.ToLower().Contains(url.ToLower())))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                default:
                    throw new ArgumentOutOfRangeException("filterType");
            }
        }
    }
}
