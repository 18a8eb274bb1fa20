/*
 * Lists the user's licences, titled as purchases on non-Windows platforms, grouped by GroupName.
 * Selecting the tab, or a licence-change event that matches no listed item, runs a search that
 * loads licences on a background task. On macOS it also fetches purchases for expired or grid-set
 * licences and sorts the list, then adds one result per licence. While the results are created, a
 * flag records whether any licence comes from a subscription, and that flag is passed to the
 * buttons view model on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public class LicenceTabViewModel : BrowserTabViewModelBase
	{
		private readonly IProductLicenceManager _licenceManager;
		private readonly LicenceButtonsViewModelBase _buttons;

		public override string Name
		{
			get
			{
				if (PlatformUtility.PlatformType != PlatformType.Windows)
				{
					return T("Purchases", "User Window");
				}

				return T("Licences", "User Window");
			}
		}

		public override ViewModelBase AdditionalButtons => _buttons;

		public override bool CanScroll => false;

		public LicenceTabViewModel(BrowserWindowViewModelBase window, Func<LicenceTabViewModel, LicenceButtonsViewModelBase> createButtons)
			: base(window)
		{
			// The buttons are created first from the supplied factory, which receives this tab as
			// their owner.
			_buttons = createButtons(this);
			CreateGroupedItems().SetGroupDescription(x => x.GroupName, StringComparison.Ordinal);
			_licenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();

			AddDisposableEventHandler<EventHandler<ValueEventArgs<string>>>(h => _licenceManager.LicenceChanged += h, h => _licenceManager.LicenceChanged -= h, OnLicenceChanged);
		}

		private void OnLicenceChanged(object sender, ValueEventArgs<string> e)
		{
			_licenceManager.RefreshPlugInSet();
			// If the changed value starts with an item's product key, only the first matching item
			// is refreshed and the method returns; a null value, or one that matches no item,
			// falls through to a full re-search.
			foreach (LicenceSearchResultViewModel item in Items)
			{
				if (e.Value != null && e.Value.StartsWith(item.Model.ProductKey))
				{
					item.Refresh();
					return;
				}
			}

			Search(true);
		}

		public override void OnTabSelected()
		{
			Search(true);
		}

		protected override void Search(CancellationToken cancellationToken)
		{
			ResultPanel.IsLoading = true;

			Task.Run(() =>
			{
				var licences = _licenceManager.GetLicences(null, PlatformUtility.PlatformType == PlatformType.Windows);
				var hasSubscriptions = false;
				var purchases = new Dictionary<string, ProductPurchase[]>();

				if (PlatformUtility.PlatformType == PlatformType.macOS)
				{
					// Materialized so that the filter, the Any check and the sort below all work
					// over one fixed snapshot.
					licences = licences.ToArray();
					var gridSetsToLookUpOnMac = licences.Where(l => l.Licence.LicenceState == LicenceStates.Expired || l.LicenceType == LicenceType.GridSet);

					if (gridSetsToLookUpOnMac.Any())
					{
						// Purchases are fetched in a single lookup over the distinct product keys,
						// and only when some licence qualifies; otherwise the dictionary stays
						// empty and every licence keeps its own caption.
						purchases = _licenceManager.GetLicenceKeyPrefixes(gridSetsToLookUpOnMac.Select(l => l.ProductKey).Distinct().ToArray());
					}

					licences = licences
						.OrderBy(l => l.LicenceType)
						.ThenBy(l => GetCaption(l, purchases))
						.ToArray();
				}

				// hasSubscriptions is a captured local passed by ref, so each created result can
				// OR its subscription state into it before the value is sent to the buttons.
				ResultPanel.Add(cancellationToken, licences, l => CreateSearchResult(l, purchases, ref hasSubscriptions), false, false);
				if (ResultPanel.Results.Count == 0)
				{
					NoSearchResults = true;
				}

				ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => { _buttons.CanSurrenderLicence = hasSubscriptions; });
			});
		}

		private LicenceSearchResultViewModel CreateSearchResult(LicenceItem licence, Dictionary<string, ProductPurchase[]> purchases, ref bool hasSubscriptions)
		{
			// OR-ing keeps the flag true once any licence has a Subscription source, so a single
			// subscription licence among any others leaves it true.
			hasSubscriptions |= licence.Licence.LicenceSource == LicenceSource.Subscription;
			return CreateSearchResultViewModel(licence, GetCaption(licence, purchases), GetPurchase(licence, purchases));
		}

		protected virtual LicenceSearchResultViewModel CreateSearchResultViewModel(LicenceItem model, string caption, ProductPurchase purchase)
		{
			return new LicenceSearchResultViewModel(model, caption, purchase);
		}

		private static string GetCaption(LicenceItem licence, Dictionary<string, ProductPurchase[]> purchases)
		{
			// For a grid-set licence with a matching purchase, the purchase name replaces the
			// caption: a GridSet whose key maps to purchases [A, B] shows A's Name, while any
			// other licence type, a missing purchase or a null Name falls back to licence.Caption.
			return (licence.LicenceType == LicenceType.GridSet ? GetPurchase(licence, purchases)?.Name : null) ?? licence.Caption;
		}

		private static ProductPurchase GetPurchase(LicenceItem licence, Dictionary<string, ProductPurchase[]> purchases)
		{
			// A null or unknown product key gives null, and so does an empty purchase array,
			// through FirstOrDefault.
			return licence.ProductKey != null && purchases.TryGetValue(licence.ProductKey, out var purchaseForProductKey) ? purchaseForProductKey.FirstOrDefault() : null;
		}
	}
}
