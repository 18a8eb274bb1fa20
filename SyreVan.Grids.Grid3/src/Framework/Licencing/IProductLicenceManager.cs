namespace SyreVan.Grids.Grid3.Framework.Licencing
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using SyreVan.ComponentModel;
	using Grids.Storage;
	using Modules.GridExplorer.ViewModels;
	using SyreVan.Grids.Storage.Synchronisation;
	using SyreVan.Symbols;

	public interface IProductLicenceManager
	{
		/// <summary>
		/// Gets the unique identifier for this computer/device.
		/// </summary>
		string ComputerCode { get; }

		/// <summary>
		/// Occurs when a product's licence key has changed
		/// </summary>
		event EventHandler<ValueEventArgs<string>> LicenceChanged;

		/// <summary>
		/// Raises <see cref="LicenceChanged"/> when a licence change is detected.
		/// </summary>
		void RaiseLicenceChanged(string licenceKey);

		/// <summary>
		/// Determines whether a licence for a product is included in another licence.
		/// </summary>
		bool ProductLicenceIncludedWithGrid3Licence(string productKey);

		string GetProductName(string productId);

		Licence GetGrid3Licence();

		Licence GetVoiceBankingLicence(string locale);

		Licence GetLicence(string productId);

		Dictionary<string, ProductPurchase[]> GetLicenceKeyPrefixes(string[] productIds);

		/// <summary>
		/// Gets the list of licence items to display in User Window
		/// </summary>
		IEnumerable<LicenceItem> GetLicences(IEnumerable<string>? installedProducts = null, bool includeVoices = true);

		/// <summary>
		/// Attempts to unlock the specified licence using the specified unlock code.
		/// </summary>
		/// <returns><c>True</c> if the licence was successfully unlocked, otherwise <c>false</c>.</returns>
		bool UnlockLicence(string licenceCode, string unlockCode, string? markerFile = null);

		/// <summary>
		/// Installs a Grid3 product and sets the corresponding licence key
		/// </summary>
		void EnsureProductInstalled(string productId);

		/// <summary>
		/// Verifies and activates a licence key.
		/// </summary>
		/// <param name="key">The activate key to be verified and activated.</param>
		/// <param name="markerFile">When activating a downloaded update, the file to be deleted to ensure the update is fully activated.</param>
		/// <param name="productCode">The passcode for the product to be unlocked.</param>
		/// <returns>The result of the licence verification, where a result of 1 is successful.</returns>
		int ActivateComputer(string key, string? markerFile = null, string? productCode = null);

		/// <summary>
		/// Orchestrates the download of updated licences from an online account, 
		/// the upload of existing licences associated with other accounts found on the local device, 
		/// and the generation of a list of licences from other accounts that were unable to be transferred.
		/// </summary>
		/// <returns>The list of personalised voice licences that were unable to be transferred to the user's account,
		/// in human readable format.</returns>
		Task<string> TransferLicencesAsync(UserViewModel user, OnlineGridsClient client);

		Task RefreshPlugInSet();

		bool ShowSymbolLicenceMessage(ISymbol symbol);

		/// <returns><c>True</c> if licence impacted, otherwise <c>False</c>.</returns>
		bool ReturnNetworkLicenses(bool force);

		/// <returns><c>True</c> if licence impacted, otherwise <c>False</c>.</returns>
		bool RenewNetworkLicenses();
	}
}
