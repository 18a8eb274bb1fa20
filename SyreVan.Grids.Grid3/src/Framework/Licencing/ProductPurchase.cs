using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Licencing
{
	public class ProductPurchase
	{
		public static string DefaultBuyButtonText
		{
			get { return StringTranslator.T("Buy", "Add Grid Set Window"); }
		}

		public ProductPurchase(string productIdentifier, string name = null, string licenceKey = null, string localizedPrice = null)
		{
			ProductIdentifier = productIdentifier;
			Name = name;
			LicenceKey = licenceKey ?? productIdentifier;
			LocalizedPrice = localizedPrice ?? DefaultBuyButtonText;
		}

		public bool CanBuy
		{
			get { return ProductIdentifier != null; }
		}

		public string ProductIdentifier { get; }
		public string Name { get; }
		public string LicenceKey { get; }
		public string LocalizedPrice { get; }

		/// <summary>
		/// Asks the store to sell the product. No store serves this program, so nothing is bought: the product stays
		/// unlicensed and its licence checks refuse it as before.
		/// </summary>
		public void StartPurchase()
		{
			Logger.Instance.InfoFormat("No store is available to buy '{0}'; it stays unlicensed.", ProductIdentifier);
		}
	}
}
