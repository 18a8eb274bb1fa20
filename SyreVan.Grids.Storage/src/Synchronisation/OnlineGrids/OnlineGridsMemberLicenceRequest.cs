/*
 * Wraps a computer code and the member's licences into a MemberLicenceRequest element, with each
 * licence adding its own MemberLicence child.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SyreVan.CommandPromptTools.Helpers;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsMemberLicenceRequest
    {
        public string ComputerCode { get; set; }
        public List<OnlineGridsMemberLicence> Licences { get; set; }

        /// <summary>
        /// Licences must be set before Xml is read, because a null list makes Select throw
        /// ArgumentNullException.
        /// </summary>
        public XElement Xml => new XElement("MemberLicenceRequest",
            new XElement("ComputerCode", ComputerCode),
            new XElement("Licences", Licences.Select(l => l.Xml))
        );
	}
}
