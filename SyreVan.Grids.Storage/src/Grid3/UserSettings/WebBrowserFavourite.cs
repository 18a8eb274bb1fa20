/*
 * A web browser favourite made up of a caption, an address and a favicon image, and taking part in
 * the external-file hierarchy.
 */
using System;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class WebBrowserFavourite : KeepsUnknownNodesBase, IExternalFileHierarchy
    {
        public string Caption { get; set; }

        public string Url { get; set; }

        public GridImage FavIcon { get; set; }

        public WebBrowserFavourite()
        {
            FavIcon = new GridImage();
        }

        /// <summary>
        /// Needs an index: null throws, and index 2 gives "favicon-2".
        /// </summary>
        string IExternalFileHierarchy.GetPathComponent(Int32? index)
        {
            if (index == null)
                throw new ArgumentOutOfRangeException(nameof(index));

            return "favicon-" + index.Value.ToString();
        }

        public bool IsEmpty
        {
            // True only when the caption and the address are both null or empty and the favicon
            // holds no image.
            get { return String.IsNullOrEmpty(Caption) && String.IsNullOrEmpty(Url) && !FavIcon.HasImage; }
        }

        /// <summary>
        /// A null FavIcon stays null in the copy; otherwise the copy gets the result of FavIcon's
        /// Clone.
        /// </summary>
        public WebBrowserFavourite Clone()
        {
            return new WebBrowserFavourite
            {
                Caption = this.Caption,
                Url = this.Url,
                FavIcon = this.FavIcon?.Clone()
            };
        }
    }
}
