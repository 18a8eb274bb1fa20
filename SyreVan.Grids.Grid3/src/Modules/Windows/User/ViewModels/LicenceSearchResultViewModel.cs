/*
 * Wraps a LicenceItem as a search result with a caller-supplied caption and its translated licence
 * type, carrying an optional purchase and a status text that Refresh recomputes.
 */
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public class LicenceSearchResultViewModel : SearchResultViewModel<LicenceItem>
	{
        public ProductPurchase Purchase { get; private set; }
		public string LicenceStatusText { get; private set; }

		public LicenceSearchResultViewModel(LicenceItem model, string caption, ProductPurchase purchase) : base(
			caption,
			null,
			model,
			EnumTranslator.GetTranslation(model.LicenceType)
		)
		{
			this.Purchase = purchase;
			this.Refresh();
		}

		public void Refresh()
		{
			// A purchase is kept only while the licence is expired; once the licence is in any
			// other state, the purchase is dropped and the change announced.
			if (this.Purchase != null && this.Model.Licence.LicenceState != LicenceStates.Expired)
			{
				this.Purchase = null;
				NotifyOfPropertyChange(nameof(Purchase));
			}

		    NotifyOfPropertyChange(nameof(Model));
			this.LicenceStatusText = this.GetUpdatedLicenceStatusText();
		}

		/// <summary>
		/// Subclasses can override this hook; by default it returns the model's LicenceText.
		/// </summary>
		protected virtual string GetUpdatedLicenceStatusText()
		{
			return this.Model.LicenceText;
		}
	}
}
