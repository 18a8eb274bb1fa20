/*
 * An observable list of web browser favourites with an OriginalElement slot for
 * IStorageSerializable.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class WebBrowserFavouriteCollection : ObservableCollection<WebBrowserFavourite>, IStorageSerializable
    {
        XElement IStorageSerializable.OriginalElement { get; set; }

        /// <summary>
        /// ToList enumerates values once into a new list, and a null argument throws
        /// ArgumentNullException.
        /// </summary>
        public WebBrowserFavouriteCollection(IEnumerable<WebBrowserFavourite> values) : base(values.ToList())
        {
        }

        public WebBrowserFavouriteCollection()
        {
            // required for Xml Serialization
        }
    }
}
