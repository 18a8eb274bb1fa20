/*
 * Sign-in page that takes an email and password and logs into the Lorladex account. When a
 * callback was given, submit hands the resulting sign-in info to it. Otherwise it logs in on
 * behalf of the user and saves that user through the base class. A link command leads to the
 * forgot-password page for the same user.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Storage;
using SyreVan.ComponentModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public class LorladexAuthenticationViewModel : LorladexAccountViewModelBase
    {
        /// <summary>
        /// When set, this takes priority over User in OnSubmit, so the caller decides what happens
        /// with the sign-in result.
        /// </summary>
        private readonly Action<OnlineGridsSignInInfo> _finishedAuthenticatedAction;

        private string _password;
        private ICommand _forgotPasswordCommand;

        public override string Name
        {
            get
            {
                return StringTranslator.T("Sign in", "User Window");
            }
        }

        public override string OkText { get { return StringTranslator.T("_Sign In", "User Settings"); } }

        public string PasswordLabel { get { return StringTranslator.T("_Password", "User Window"); } }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                NotifyOfPropertyChange(() => Password);
            }
        }

        public string ForgotPasswordLabel { get { return StringTranslator.T("_Forgot your password?", "User Window"); } }

        public ICommand ForgotPasswordCommand
        {
            get
            {
                // Created once on first read and then reused; the page it opens receives this
                // page's window and user.
                return _forgotPasswordCommand ??
                       (_forgotPasswordCommand = new RelayCommand(
                            o => GoToPage(new LorladexForgotPasswordViewModel(Window, User))));
            }
        }

        /// <summary>
        /// Re-evaluated whenever Email or Password changes; both must contain non-whitespace text.
        /// </summary>
        [DependsOn("Email", "Password")]
        public override bool CanSubmit
        {
            get { return !string.IsNullOrWhiteSpace(Email) && !string.IsNullOrWhiteSpace(Password); }
        }

        public LorladexAuthenticationViewModel(BrowserWindowViewModelBase window, UserViewModel user, Action<OnlineGridsSignInInfo> finishedAuthenticatedAction = null)
            : base(window, user)
        {
            _finishedAuthenticatedAction = finishedAuthenticatedAction;
        }

        /// <summary>
        /// With neither a callback nor a user, neither branch runs, so no login happens and the
        /// page stays where it is.
        /// </summary>
        protected override async Task OnSubmit(CancellationToken cancellationToken)
        {
            if (_finishedAuthenticatedAction != null)
            {
                var info = await LorladexAccountUtility.LoginAsync(Window.Tabs.CurrentPage, Form, Email, Password, cancellationToken);
                _finishedAuthenticatedAction.Invoke(info);
            }
            else if (User != null)
            {
                await LorladexAccountUtility.LoginAsync(Window.Tabs.CurrentPage, Form, User, Email, Password, cancellationToken);
                SaveUserAndGoToRoot();
            }
        }
    }
}
