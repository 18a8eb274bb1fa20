/*
 * Base for the Lorladex account forms that take an email address for a given user. Subclasses
 * supply OnSubmit, and this class runs the shared pre-submit checks on Email. It also offers
 * SaveUserAndGoToRoot for subclasses to call once credentials are stored on User. Closing the
 * window cancels any submission in flight first.
 */
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework;
using SyreVan.Grids.Storage;
using SyreVan.ComponentModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public abstract class LorladexAccountViewModelBase : FormBrowserTabViewModelBase
    {
        private string _email;

        protected UserViewModel User { get; }
        
        public string EmailLabel { get { return StringTranslator.T("Email address", "User Settings"); } }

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

        protected LorladexAccountViewModelBase(BrowserWindowViewModelBase window, UserViewModel user) : base(window)
        {
            User = user;
            Form.SubmitProgressStyle = FormSubmitProgressStyle.FormEnabled;
        }

        /// <summary>
        /// Returning false stops submission without an error. When the email already belongs to
        /// another user, the check throws instead, carrying that user's name for the message.
        /// </summary>
        protected override Task<bool> OnBeforeSubmit()
        {
            if (LorladexAccountUtility.ToggleOnlineGridsUrl(Form, Email))
            {
                return Task.FromResult(false);
            }

            var existingUser = LorladexAccountUtility.GetExistingUser(Email);
            if (existingUser != null)
            {
                throw new Grid3Exception(Grid3ErrorCode.EmailAlreadyInUse, existingUser.Name);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Navigation to the root runs before the user is saved, and the licence transfer starts
        /// only after the save.
        /// </summary>
        protected void SaveUserAndGoToRoot()
        {
            GoToRoot(true);
            User.Save(true, true);
            LorladexAccountUtility.TransferLicencesAsync(User);
        }

        public override Task<bool> RequestCloseWindow()
        {
            CancelSubmit();

            return base.RequestCloseWindow();
        }
    }
}
