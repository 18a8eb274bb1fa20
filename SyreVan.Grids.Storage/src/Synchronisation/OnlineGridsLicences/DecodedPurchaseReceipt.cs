/*
 * Holds a decoded purchase receipt: the buyer's email, the product codes granted and withheld, and
 * a status. Its properties are set only by the constructor. Empty supplies one shared value with a
 * blank email and no codes.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGridsLicences
{
	public class DecodedPurchaseReceipt
	{
		public static DecodedPurchaseReceipt Empty { get; } = new DecodedPurchaseReceipt("", new List<string>(), new List<string>(), PurchaseReceiptStatus.Empty);

		public string Email { get; }
		public IReadOnlyCollection<string> GrantedProductCodes { get; }
		public IReadOnlyCollection<string> WithheldProductCodes { get; }
		public PurchaseReceiptStatus Status { get; }
		
		public DecodedPurchaseReceipt(
			string email, 
			IReadOnlyCollection<string> grantedProductCodes, 
			IReadOnlyCollection<string> withheldProductCodes,
			PurchaseReceiptStatus status)
		{
			Email = email;
			GrantedProductCodes = grantedProductCodes;
			WithheldProductCodes = withheldProductCodes;
			Status = status;
		}

		/// <summary>
		/// Compares email and status, then compares both code lists in order with SequenceEqual, so
		/// the same codes in a different order are not equal.
		/// </summary>
		public bool Equals(DecodedPurchaseReceipt other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;

			return
				Email == other.Email &&
				Status == other.Status &&
				GrantedProductCodes.SequenceEqual(other.GrantedProductCodes) && 
				WithheldProductCodes.SequenceEqual(other.WithheldProductCodes);
		}
		
	}
	
}
