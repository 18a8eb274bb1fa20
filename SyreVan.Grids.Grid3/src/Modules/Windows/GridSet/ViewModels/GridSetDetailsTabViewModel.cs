/*
 * Two view-models for the add-grid-set window. The details tab wraps one grid set result for
 * renaming and passes the base the user's existing grid set names. It exposes the result's
 * categories, minus empty and "grid3" entries, as additional details, along with a proxy for the
 * result's background colour. The requirement view-model tracks whether one licence item is valid.
 * When it is not, it fetches the product purchase in the background to show a price, starts the
 * purchase from AddCommand, and re-reads the licence whenever the licence manager reports a
 * change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Util;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class GridSetDetailsTabViewModel : RenameBrowserTabViewModelBase
    {
        public override string Name
        {
            get { return StringTranslator.T("Add grid set", "Add Grid Set Window"); }
        }

        public ObservableCollection<ViewModelBase> AdditionalDetails { get; }

        public OnlineCategoryCollectionViewModel Categories { get; }

        public GridSetResultViewModel Result { get; }

        public GridSetDetailsTabViewModel(BrowserWindowViewModelBase window, GridSetResultViewModel result, bool isCopy = false)
            :
            base(window, result, StringTranslator.T("grid set", "Add Grid Set Window"), null, GetExistingGridSetNames(), false, isCopy)
        {
            Result = result;

            // Null categories, ones with no full name and the one named "grid3" are left out; the
            // collection then sorts the rest by SortOrder.
            Categories = new OnlineCategoryCollectionViewModel(result.Categories.Where(c => c != null &&
                !string.IsNullOrEmpty(c.FullName) && c.FullName != "grid3"));

            AdditionalDetails = new ObservableCollection<ViewModelBase>();

            AdditionalDetails.Add(Categories);
        }
        
        /// <summary>
        /// Reads and writes straight through to Result, so the result's own BackgroundColour
        /// notification also fires; this property raises its own name for bindings on the tab.
        /// </summary>
        public Color ImageBackgroundColor
        {
            get { return Result.BackgroundColour; }
            set { Result.BackgroundColour = value; NotifyOfPropertyChange("ImageBackgroundColor"); }
        }

        /// <summary>
        /// Select is deferred, so display names are read when the base enumerates the sequence, not
        /// when this method returns.
        /// </summary>
        private static IEnumerable<string> GetExistingGridSetNames()
        {
            return GridApp.UserGridSets.GetGridSets().Select(g => g.DisplayName);
        }
    }



    public class GridSetRequirementViewModel : ViewModelBase
    {
        private readonly LicenceItem _licenceItem;
        private readonly IProductLicenceManager _productLicenceManager;
        /// <summary>
        /// Stays null until the background lookup finds exactly one purchase; AddCommand does
        /// nothing before then.
        /// </summary>
        private ProductPurchase _productPurchase;

        private string _okText;
        private bool _licenced;
        private bool _updatingProductInfo;
        private ICommand _addCommand;

        public string Caption
        {
            get { return _licenceItem.Caption; }
        }

        public string OkText
        {
            get { return _okText; }
            set { _okText = value; NotifyOfPropertyChange("OkText"); }
        }

        public bool Licenced
        {
            get { return _licenced; }
            private set { _licenced = value; NotifyOfPropertyChange("Licenced"); }
        }

        public bool UpdatingProductInfo
        {
            get { return _updatingProductInfo; }
            private set { _updatingProductInfo = value; NotifyOfPropertyChange("UpdatingProductInfo"); }
        }

        public GridSetRequirementViewModel(LicenceItem licenceItem)
        {
            _licenceItem = licenceItem;

            _productLicenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();

            // Both add and remove delegates are given so the handler can later be detached again.
            AddDisposableEventHandler<EventHandler<ValueEventArgs<string>>>(x =>
                _productLicenceManager.LicenceChanged += x,
                x => _productLicenceManager.LicenceChanged -= x,
                OnLicenceChanged);

            // read licence
            Licenced = _licenceItem.Licence.LicenceState == LicenceStates.Valid;

            // if not licenced, load up the purchase info to allow adding...
            if (!Licenced)
            {
                LoadProductPurchaseAsync(_licenceItem.ProductKey);
            }
        }

        /// <summary>
        /// The task is neither returned nor awaited, so callers cannot observe its completion, and
        /// its property changes are raised from a thread-pool thread. UpdatingProductInfo is
        /// cleared only on success. When the product is missing or has zero or several purchases,
        /// an error is logged and the flag stays true.
        /// </summary>
        public void LoadProductPurchaseAsync(string productId)
        {
            UpdatingProductInfo = true;

            System.Threading.Tasks.Task.Run(() =>
            {
                var products = _productLicenceManager.GetLicenceKeyPrefixes(new string[] { productId });

                if (products.ContainsKey(productId) && products[productId].Length == 1)
                {
                    _productPurchase = products[productId][0];

                    OkText = _productPurchase.LocalizedPrice;

                    UpdatingProductInfo = false;
                }
                else
                {
                    Logger.Instance.Error("Could not retrieve product purchase for " + productId);
                }
            });
        }

        /// <summary>
        /// The product identifier is not inspected. Any licence change refreshes the plug-in set,
        /// re-reads this item's state and clears the busy flag set by AddCommand, whether or not
        /// this item became valid.
        /// </summary>
        private void OnLicenceChanged(object sender, ValueEventArgs<string> productIdentifier)
        {
            _productLicenceManager.RefreshPlugInSet();

            // re-read the licence - my be refresh, may be new cpu...
            Licenced = _licenceItem.Licence.LicenceState == LicenceStates.Valid;

            UpdatingProductInfo = false;
        }

        /// <summary>
        /// Created once on first access. It sets UpdatingProductInfo before starting the purchase,
        /// and OnLicenceChanged clears it again.
        /// </summary>
        public ICommand AddCommand => _addCommand ?? (_addCommand = new RelayCommand(() =>
        {
            if (_productPurchase != null)
            {
                UpdatingProductInfo = true;

                _productPurchase.StartPurchase();
            }
        }));


    }
}
