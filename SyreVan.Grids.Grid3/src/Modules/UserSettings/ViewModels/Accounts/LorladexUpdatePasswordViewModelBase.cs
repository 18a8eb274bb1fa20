/*
 * Base for pages that ask only for the password of a fixed Lorladex email, which is shown in
 * Header. Subclasses supply OnSubmit and read Password and the stored email.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.ComponentModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public abstract class LorladexUpdatePasswordViewModelBase : FormBrowserTabViewModelBase
    {
        /// <summary>
        /// Fixed at construction; protected so subclasses can pass it to the login call.
        /// </summary>
        protected readonly string _lorladexEmail;
        private string _password;

        public string Header
        {
            get
            {
                return string.Format(StringTranslator.T("Enter the Lorladex account password for {0}.", "User Window"), _lorladexEmail);
            }
        }

        public override string Name
        {
            get
            {
                return StringTranslator.T("Sign in", "User Window");
            }
        }

        public override string OkText { get { return StringTranslator.T("Sign in", "User Window"); } }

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

        /// <summary>
        /// Re-evaluated when Password changes; any non-blank text enables submit.
        /// </summary>
        [DependsOn("Password")]
        public override bool CanSubmit
        {
            get { return !string.IsNullOrWhiteSpace(Password); }
        }

        public LorladexUpdatePasswordViewModelBase(BrowserWindowViewModelBase window, string lorladexEmail) : base(window)
        {
            _lorladexEmail = lorladexEmail;
            Form.SubmitProgressStyle = FormSubmitProgressStyle.FormEnabled;
        }
    }
}
