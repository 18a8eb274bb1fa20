/*
 * Describes one licence held by a member, together with its devices. FromXml parses a full licence
 * element. Xml emits only the key and the two dates, which is the part that
 * OnlineGridsMemberLicenceRequest sends for each licence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SyreVan.CommandPromptTools.Helpers;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsMemberLicence
    {
        public string LicenceKey { get; set; }
        public OnlineGridsMemberLicenceStatus Status { get; set; }
        public string StatusDetail { get; set; }
        public int UsesLeft { get; set; }
        public System.DateTime? CreationDate { get; set; }
        public System.DateTime? ExpirationDate { get; set; }
        public List<OnlineGridsDevice> Devices { get; private set; }

        public static OnlineGridsMemberLicence FromXml(XElement node)
        {
            // Both dates are optional: a missing or empty element gives null. Otherwise
            // DateTime.Parse reads the text with the current culture, so it must match that
            // culture or be ISO 8601.
            string creationDateText = node.Element("CreationDate")?.Value;
            string expirationDateText = node.Element("ExpirationDate")?.Value;
            
            return new OnlineGridsMemberLicence
            {
                LicenceKey = node.Element("LicenceKey").Value,
                Status = EnumUtility.Parse<OnlineGridsMemberLicenceStatus>(node.Element("Status").Value),
                StatusDetail = node.Element("StatusDetail").Value,
                UsesLeft = System.Convert.ToInt32(node.Element("UsesLeft").Value),
                CreationDate = string.IsNullOrEmpty(creationDateText) ? (System.DateTime?)null : System.DateTime.Parse(creationDateText),
                ExpirationDate = string.IsNullOrEmpty(expirationDateText) ? (System.DateTime?)null : System.DateTime.Parse(expirationDateText),
                Devices = node.Element("Devices").Elements().Select(OnlineGridsDevice.FromXml).ToList()
            };
		}

        /// <summary>
        /// A null date yields an empty element, and a set date is written by XElement in ISO 8601
        /// round-trip form.
        /// </summary>
        public XElement Xml => new XElement("MemberLicence",
            new XElement("LicenceKey", LicenceKey),
            new XElement("CreationDate", CreationDate),
            new XElement("ExpirationDate", ExpirationDate)
        );
	}
}
