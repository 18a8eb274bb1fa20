/*
 * Reads a receipt's status and encrypted text from XML. Enum.Parse is case-sensitive and throws
 * ArgumentException for an unknown status name.
 */
using System;
using System.Xml.Linq;
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGridsLicences
{
	public class OnlineGridsPurchaseReceipt
	{
		public PurchaseReceiptStatus Status { get; set; }
		public string EncryptedText { get; set; }

		public static OnlineGridsPurchaseReceipt FromXml(XElement node)
		{
			return new OnlineGridsPurchaseReceipt
			{
				Status = (PurchaseReceiptStatus) Enum.Parse (typeof (PurchaseReceiptStatus), node.Element ("Status").Value),
				EncryptedText = node.Element("Text").Value
			};
		}
	}
}
