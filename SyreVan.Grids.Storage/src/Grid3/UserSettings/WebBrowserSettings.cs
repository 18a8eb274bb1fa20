/*
 * Holds web browser settings saved as a single file, since GetFiles yields only this object. The
 * constructor first runs DefaultValueHelper over DefaultValue attributes such as the one on
 * HomePage. It then creates the filter and favourite collections and turns SpeakLinks on, and
 * these later assignments win over anything the helper set.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class WebBrowserSettings : SerializableBase<WebBrowserSettings>, IStorageContainer
    {
        public WebBrowserUrlFilterType UrlFilterType { get; set; }

        [XmlArray]
        [XmlArrayItem("UrlFilter", typeof(string))]
        public WebBrowserUrlFilterCollection  UrlFilters { get; set; }

        [XmlArray]
        [XmlArrayItem("Favourite", typeof(WebBrowserFavourite))]
        public WebBrowserFavouriteCollection Favourites { get; set; }

        [DefaultValue("www.startpage.example")]
        public string HomePage { get; set; }

        public bool UseTextFont { get; set; }
        public bool UseTextColor { get; set; }
        public bool UseHighlightFocus { get; set; }
        public bool SpeakLinks { get; set; }
        public bool SpeakInput { get; set; }
        
        public double? ZoomFactor { get; set; }

        public WebBrowserSettings()
        {
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this, true);
            UrlFilters = new WebBrowserUrlFilterCollection();
            Favourites = new WebBrowserFavouriteCollection();
            SpeakLinks = true;
        }

        IEnumerable<IStorageSaveable> IStorageContainer.GetFiles()
        {
            yield return this;
        }

    }

}
