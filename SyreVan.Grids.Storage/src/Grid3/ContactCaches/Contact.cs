/*
 * A contact with an id, display name, address type, image and address; the address is serialized
 * as the element's text. It also acts as a node in an external-file hierarchy, where its path
 * component is its id, and it can copy itself.
 */
using System;
using System.Xml.Serialization;
using SyreVan.Common;
using SyreVan.EyeGaze;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.IO;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Services;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Grid3.ContactCaches
{
    public class Contact : KeepsUnknownNodesBase, IExternalFileHierarchy
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string DisplayName { get; set; }

        [XmlAttribute]
        public ContactAddressType AddressType { get; set; }

        public GridImage Image { get; set; }

        [XmlText]
        public string Address { get; set; }

        public Contact()
        {
            Image = new GridImage();
        }

        /// <summary>
        /// A null id is replaced by a new GUID string. The image is always a fresh GridImage, which
        /// is then passed to SetFromSymbol; the symbol may be null.
        /// </summary>
        public Contact(
            string id, 
            string displayName, 
            ISymbol? image, 
            ContactAddressType addressType, 
            string address)
        {
            Id = id ?? Guid.NewGuid().ToString();
            DisplayName = displayName;
            AddressType = addressType;
            Address = address;
            Image = new GridImage();
            Image.SetFromSymbol(image);
        }

        /// <summary>
        /// The index is ignored and the id alone forms this contact's path component, so two
        /// contacts with equal ids share a path.
        /// </summary>
        string IExternalFileHierarchy.GetPathComponent(int? index)
        {
            return Id;
        }

        /// <summary>
        /// Copies every field. The image is cloned rather than shared, and a null image stays null.
        /// </summary>
        public Contact Clone()
        {
            return new Contact
            {
                Id = Id,
                DisplayName = DisplayName,
                AddressType = AddressType,
                Image = Image?.Clone(),
                Address = Address,
            };
        }
    }
}
