/*
 * Base view model for the licence tab's additional buttons, exposing whether a licence can be
 * surrendered; the setter raises a change notification on every assignment, even of an unchanged
 * value.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public abstract class LicenceButtonsViewModelBase : AdditionalButtonsViewModelBase<LicenceTabViewModel>
	{
		private bool _canSurrenderLicence;

		public bool CanSurrenderLicence
		{
			get { return _canSurrenderLicence; }
			set
			{
				_canSurrenderLicence = value;
				NotifyOfPropertyChange(nameof(CanSurrenderLicence));
			}
		}

		public LicenceButtonsViewModelBase(LicenceTabViewModel owner)
			: base(owner)
		{
		}
	}
}
