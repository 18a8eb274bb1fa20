/*
 * Page that asks for an email address and requests a password reset for it. Submit is enabled only
 * for a non-blank email. Submitting calls the reset utility for the given user, shows the
 * confirmation message for that address, and returns to the previous page.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public sealed class LorladexForgotPasswordViewModel : FormBrowserTabViewModelBase
    {
        private readonly UserViewModel _user;
        private string _email;

        public override string Name { get { return StringTranslator.T("Reset password", "User Window"); } }

        public override string OkText { get { return StringTranslator.T("_Reset Password", "User Window"); } }

        public string EmailLabel { get { return StringTranslator.T("_Email address", "User Settings"); } }

        public string EmailWatermark { get { return StringTranslator.T("you@example.com", "User Settings"); } }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                NotifyOfPropertyChange(()=> Email);
            }
        }

        [DependsOn("Email")]
        public override bool CanSubmit
        {
            get { return !string.IsNullOrWhiteSpace(Email); }
        }

        /// <summary>
        /// The steps run in sequence, so the page goes back only after the confirmation message is
        /// dismissed. A failure in the reset call skips both the message and the navigation.
        /// </summary>
        protected override async Task OnSubmit(CancellationToken cancellationToken)
        {
            await LorladexAccountUtility.Reset(_user, Email);
            await MessageBoxUtility.ShowAsync(LorladexAccountUtility.GetResetConfirmationMessage(Email));
            await GoBack();
        }

        /// <summary>
        /// The user is stored only to pass to the reset call.
        /// </summary>
        public LorladexForgotPasswordViewModel(BrowserWindowViewModelBase window, UserViewModel user) : base(window)
        {
            _user = user;
            Form.SubmitProgressStyle = FormSubmitProgressStyle.FormEnabled;
        }
    }
}
