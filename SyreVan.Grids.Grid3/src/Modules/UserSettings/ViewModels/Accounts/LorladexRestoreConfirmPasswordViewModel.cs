/*
 * Password prompt for a given Lorladex email that checks the password by logging in, then closes
 * the window with the password as its result.
 */
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public class LorladexRestoreConfirmPasswordViewModel : LorladexUpdatePasswordViewModelBase
    {
        public LorladexRestoreConfirmPasswordViewModel(BrowserWindowViewModelBase window, string lorladexEmail) : base(window, lorladexEmail)
        {
        }

        /// <summary>
        /// If LoginAsync throws, the close is never reached and the window stays open.
        /// </summary>
        protected override async Task OnSubmit(CancellationToken cancellationToken)
        {
            await LorladexAccountUtility.LoginAsync(this, Form, _lorladexEmail, Password, cancellationToken);
            await Window.RequestCloseWindow(new SearchResultViewModel<string>(Password, null, Password, null));
        }
    }
}
