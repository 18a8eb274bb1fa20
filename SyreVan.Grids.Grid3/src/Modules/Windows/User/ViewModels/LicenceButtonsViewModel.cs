/*
 * Supplies the licence page's two buttons. Activate asks for the licence code and then the unlock
 * code, and stops at either prompt on cancel or blank input. It then unlocks with the trimmed
 * codes, shows a message on failure, and raises a licence change on success. Surrender returns the
 * network licences and reruns the owner page's search.
 */
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Services;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	/// <summary>
	/// The licences page's buttons: activate a licence with its licence code and unlock code, and give back the
	/// subscription licences this computer holds.
	/// </summary>
	public class LicenceButtonsViewModel : LicenceButtonsViewModelBase
	{
		public LicenceButtonsViewModel(LicenceTabViewModel owner)
			: base(owner)
		{
			Add(T("_Activate", "User Window"), new RelayCommand(async () => await ActivateAsync()));
			Add(T("_Surrender", "User Window"), new RelayCommand(() => Surrender()));
		}

		public async Task<bool> ActivateAsync()
		{
			var licenceCode = await MessageBoxUtility.ShowTextBoxAsync(T("Enter the licence code.", "User Window"), T("Activate", "User Window"), messageBoxButton: PlatformMessageBoxButton.OKCancel);
			// Either a button other than OK or whitespace-only text ends activation with false,
			// and no second prompt is shown.
			if (licenceCode.Item1 != PlatformMessageBoxResult.OK || string.IsNullOrWhiteSpace(licenceCode.Item2))
				return false;
			var unlockCode = await MessageBoxUtility.ShowTextBoxAsync(T("Enter the unlock code.", "User Window"), T("Activate", "User Window"), messageBoxButton: PlatformMessageBoxButton.OKCancel);
			if (unlockCode.Item1 != PlatformMessageBoxResult.OK || string.IsNullOrWhiteSpace(unlockCode.Item2))
				return false;

			var licenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
			// Both codes are trimmed, so " ABC " is sent as "ABC".
			if (!licenceManager.UnlockLicence(licenceCode.Item2.Trim(), unlockCode.Item2.Trim()))
			{
				await MessageBoxUtility.ShowAsync(T("The licence could not be activated. Check the codes and try again.", "User Window"), T("Activate", "User Window"));
				return false;
			}
			licenceManager.RaiseLicenceChanged(licenceCode.Item2.Trim());
			return true;
		}

		private void Surrender()
		{
			// Surrender does nothing unless CanSurrenderLicence allows it.
			if (!CanSurrenderLicence)
				return;
			ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>().ReturnNetworkLicenses(true);
			// Reruns the owner page's search so it shows the licences after the return.
			Owner.Search(true);
		}
	}
}
