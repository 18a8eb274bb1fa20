/*
 * Password prompt for the user's stored Lorladex email that retries the licence transfer with the
 * entered password.
 */
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.ComponentModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public class LorladexUpdatePasswordViewModel : LorladexUpdatePasswordViewModelBase
    {
        private readonly UserViewModel _user;

        public LorladexUpdatePasswordViewModel(BrowserWindowViewModelBase window, UserViewModel user) : base(window, user.Accounts.OnlineGridsSettings.Email)
        {
            _user = user;
        }

        /// <summary>
        /// A non-null result is an error message shown on the form, which keeps the page open so
        /// the password can be re-entered. Null means success, and the page goes back.
        /// </summary>
        protected override async Task OnSubmit(CancellationToken cancellationToken)
        {
            string errorMessage = await LorladexAccountUtility.TransferLicencesAsync(_user, Password);
            if (errorMessage != null)
            {
                Form.SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Error, errorMessage);
                return;
            }

            await GoBack();
        }
    }

}
