using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Licences;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Licencing
{
	/// <summary>
	/// The product licences of this computer, as the machine's licence source answers them: the program's own licence,
	/// the grid sets' and (through the base) the symbol libraries' and voices'. Unlocking, activation, network licences
	/// and licence transfer belong to the licensing service and the account server, which are not on this machine:
	/// they fail and nothing becomes licensed.
	/// </summary>
	public sealed class ProductLicenceManager : ProductLicenceManagerBase
	{
		/// <summary>The licence code of the program itself.</summary>
		public const string Grid3LicenceCode = "GRID3";

		private readonly ILicenceSource _licences;
		private readonly HashSet<string> _installedProducts = new HashSet<string>();

		public ProductLicenceManager(ILicenceSource licences)
		{
			_licences = licences;
		}

		public override string ComputerCode => System.Environment.MachineName;

		public override Licence GetGrid3Licence() => _licences.GetLicence(Grid3LicenceCode);

		public override Licence GetLicence(string productId) => _licences.GetLicence(productId);

		// No product catalogue on this machine: callers fall back to the grid set's own name.
		public override string GetProductName(string productId) => null;

		protected override IEnumerable<LicenceItem> GetGrid3Licences()
		{
			yield return new LicenceItem(Grid3LicenceCode, PlatformUtility.AppName, string.Empty, LicenceType.Software, GetGrid3Licence);
		}

		protected override IEnumerable<LicenceItem> GetGridSetLicences(IEnumerable<string> installedProducts)
		{
			return (installedProducts ?? _installedProducts).Distinct()
				.Select(key => new LicenceItem(key, GetProductName(key) ?? key, string.Empty, LicenceType.GridSet, () => GetLicence(key)))
				.ToList();
		}

		// No voice-banking products are known on this machine, so voice banking needs its trial.
		protected override string[] GetVoiceBankingLicenceKeyPrefixes(string locale) => Array.Empty<string>();

		// Prices come from the online shop, which is not reachable: nothing is offered for sale.
		public override Dictionary<string, ProductPurchase[]> GetLicenceKeyPrefixes(string[] productIds) => new Dictionary<string, ProductPurchase[]>();

		public override void EnsureProductInstalled(string productId)
		{
			lock (_installedProducts)
			{
				_installedProducts.Add(productId);
			}
		}

		public override bool UnlockLicence(string licenceCode, string unlockCode, string markerFile = null)
		{
			Logger.Instance.Warn($"Unlocking '{licenceCode}' refused: no licensing service on this computer.");
			return false;
		}

		public override int ActivateComputer(string key, string markerFile = null, string productCode = null)
		{
			Logger.Instance.Warn("Activation refused: no licensing service on this computer.");
			return 0;
		}

		public override Task<string> TransferLicencesAsync(UserViewModel user, OnlineGridsClient client)
		{
			Logger.Instance.Warn("Licence transfer refused: no licensing service on this computer.");
			return Task.FromResult(string.Empty);
		}

		// The desktop program runs the desktop plug-ins; no licence here widens or narrows that.
		public override Task RefreshPlugInSet()
		{
			GridApp.PlugInSet = EnabledPlugInSet.Desktop;
			return Task.CompletedTask;
		}

		public override bool ShowSymbolLicenceMessage(ISymbol symbol)
		{
			if (symbol is not LibrarySymbol librarySymbol)
				return false;

			var licence = ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>()
				.GetSymbol(librarySymbol.SymbolReference, PlatformFlowDirection.LeftToRight, true)?.Licence;
			if (licence == null || licence.LicenceState is LicenceStates.Valid or LicenceStates.NotRequired or LicenceStates.Demo or LicenceStates.FreeTrial or LicenceStates.SubscriptionValid)
				return false;

			Notification.Enqueue(LicenceItem.GetLicenceText(licence, false), symbol, Colors.DarkGray);
			return true;
		}

		public override bool ReturnNetworkLicenses(bool force) => false;

		public override bool RenewNetworkLicenses() => false;
	}
}
