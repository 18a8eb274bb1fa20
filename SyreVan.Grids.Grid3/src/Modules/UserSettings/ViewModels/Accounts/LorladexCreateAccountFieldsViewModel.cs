/*
 * Holds the account-creation fields shared by the create-account page: a name, the password twice
 * and a marketing opt-in, plus the terms text shown beside the create button. The owning page
 * reads CanSubmit and calls OnBeforeSubmit with its form before submitting. It then calls
 * CreateMemberAsync to register the member with Online Grids. The terms and privacy links open in
 * a browser tab pushed onto the parent page's navigation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public class LorladexCreateAccountFieldsViewModel : ViewModelBase
    {
        /// <summary>
        /// Page whose GoToPage is used when a terms or privacy link is followed.
        /// </summary>
        private readonly BrowserTabViewModelBase _parent;
        /// <summary>
        /// Button caption quoted inside the terms sentence, so it must match the text the user
        /// actually sees on the button.
        /// </summary>
        private readonly string _createAccountButtonName;
        private ICommand _openUriCommand;
        /// <summary>
        /// Internal so the owning page can prefill the name without raising a property change
        /// notification.
        /// </summary>
        internal string _userName;
        private string _password1;
        private string _password2;
        private bool _marketingUpdates;

        public string TabName { get { return StringTranslator.T("Your Lorladex account", "Welcome Window"); } }

        public string TabDescription { get { return StringTranslator.T("Create your Lorladex Account to sign in on multiple devices and share on Online Grids", "Welcome Window"); } }

        public LorladexCreateAccountFieldsViewModel(BrowserTabViewModelBase parent, string createAccountButtonName)
        {
            _parent = parent;
            _createAccountButtonName = createAccountButtonName;
        }

        public ICommand OpenUriCommand
        {
            // The command parameter must be a string URL; it is cast directly and opened through
            // the registered IUrlOpener service.
            get { return _openUriCommand ?? (_openUriCommand = new RelayCommand(uri => ServiceContainer.GlobalInstance.GetService<IUrlOpener>().OpenUrl((string)uri))); }
        }

        public string UserNameLabel { get { return StringTranslator.T("Name", "Welcome Window"); } }

        public string UserNameWatermark { get { return StringTranslator.T("Name", "Welcome Window"); } }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                NotifyOfPropertyChange(() => UserName);
            }
        }

        public string Password1Label { get { return StringTranslator.T("Choose your password", "User Window"); } }

        public string Password1Watermark { get { return StringTranslator.T("Required", "Welcome Window"); } }

        public string Password1
        {
            get { return _password1; }
            set
            {
                _password1 = value;
                NotifyOfPropertyChange(() => Password1);
            }
        }

        public string Password2Label { get { return StringTranslator.T("Repeat your password", "Welcome Window"); } }

        public string Password2Watermark { get { return Password2Label; } }

        public string Password2
        {
            get { return _password2; }
            set
            {
                _password2 = value;
                NotifyOfPropertyChange(() => Password2);
            }
        }

        public string MarketingUpdatesLabel { get { return string.Format(StringTranslator.T("Keep me updated with {0} and Lorladex news", "User Window"), PlatformUtility.AppName); } }

        public bool MarketingUpdates
        {
            get { return _marketingUpdates; }
            set
            {
                _marketingUpdates = value;
                NotifyOfPropertyChange(() => MarketingUpdates);
            }
        }

        /// <summary>
        /// Email is not checked here; the owning page combines this result with its own Email
        /// check.
        /// </summary>
        public bool CanSubmit
        {
            get { return !string.IsNullOrWhiteSpace(Password1) && !string.IsNullOrWhiteSpace(Password2) && !string.IsNullOrWhiteSpace(UserName); }
        }

        /// <summary>
        /// Passwords are compared with string.Equals, so the match is exact and case-sensitive. On
        /// a mismatch the message appears as a validation status on the given form and submission
        /// stops.
        /// </summary>
        public bool OnBeforeSubmit(FormViewModel form)
        {
            if (!Password1.Equals(Password2))
            {
                form.SetStatusValidation(StringTranslator.T("Your passwords do not match.", "User Window"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Password1 is decrypted before sending, so it holds the stored encrypted form. The UI
        /// locale name fills both locale arguments. The profile image comes from the user's image
        /// data, and a null user gives a null image.
        /// </summary>
        public async Task<OnlineGridsMember> CreateMemberAsync(UserViewModel user, string email, CancellationToken cancellationToken)
        {
            Locale locale = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false);
            return await OnlineGridsConnector.CreateMemberAsync(
                OnlineGridsService.CreateOnlineGridsDevice(user),
                email,
                StringEncrypter.Decrypt(Password1),
                UserName,
                locale.Name,
                locale.Name,
                user?.ImageBytes.ImageData,
                MarketingUpdates,
                cancellationToken);
        }

        /// <summary>
        /// Builds the agreement sentence by placing the button caption, the terms link and the
        /// privacy link into its three placeholders. All three use the current UI locale.
        /// </summary>
        public IEnumerable<MarkdownText> TermsOfUse
        {
            get
            {
                MarkdownText buttonText = new MarkdownText(_createAccountButtonName, true) { ShowBullet = false };
                string localeName = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false).Name;
                return MarkdownText.Format(
                    StringTranslator.T("By clicking {0} you agree to our {1} and {2}.", "User Window"),
                    buttonText,
                    CreateTermsLink(localeName, _parent),
                    CreatePrivacyPolicyLink(localeName, _parent));
            }
        }

        /// <summary>
        /// Static and takes the parent explicitly, so it can be used without an instance. Following
        /// the link opens the terms page in a web browser tab on the given parent.
        /// </summary>
        public static MarkdownLink CreateTermsLink(string localeName, BrowserTabViewModelBase parent)
        {
            string termsUri = OnlineGridsConnector.GetTermsUri(localeName);

            return new MarkdownLink(StringTranslator.T("terms of use", "User Window"), termsUri,
                () => parent.GoToPage(new WebBrowserTabViewModel(parent.Window, StringTranslator.T("Lorladex account terms", "About Window"), new Uri(termsUri))), true) { ShowBullet = false };
        }

        /// <summary>
        /// Same as CreateTermsLink, but for the privacy policy address.
        /// </summary>
        public static MarkdownLink CreatePrivacyPolicyLink(string localeName, BrowserTabViewModelBase parent)
        {
            string privacyUri = OnlineGridsConnector.GetPrivacyPolicyUri(localeName);

            return new MarkdownLink(StringTranslator.T("privacy policy", "User Window"), privacyUri,
                () => parent.GoToPage(new WebBrowserTabViewModel(parent.Window, StringTranslator.T("Lorladex privacy policy", "About Window"), new Uri(privacyUri))), true) { ShowBullet = false };
        }
    }
}
