/*
 * Create-account page that combines the base Email field with the shared field set in Fields.
 * Edits to any field or to Email clear the remembered member and refresh CanSubmit. On submit it
 * creates the Online Grids member once. It then either passes the new sign-in info to a callback,
 * or stores the credentials on the user and saves it.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.ComponentModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public class LorladexCreateAccountViewModel : LorladexAccountViewModelBase
    {
        private AdditionalButtonsViewModel _additionalButtons;
        private readonly Action<OnlineGridsSignInInfo> _finishedAuthenticatedAction;
        /// <summary>
        /// Member created by an earlier submit, reused on retry so a failure after creation does
        /// not register the account twice. It is cleared whenever input changes.
        /// </summary>
        private OnlineGridsMember _createdMember;

        public override string Name { get { return Fields.TabName; } }

        public override string TabDescription { get { return Fields.TabDescription; } }

        public override string OkText { get { return StringTranslator.T("_Create Account", "User Settings"); } }

        public override ViewModelBase AdditionalButtons { get { return _additionalButtons; } }
        public bool IsUserNameVisible { get; }
        public LorladexCreateAccountFieldsViewModel Fields { get; }

        public LorladexCreateAccountViewModel(BrowserWindowViewModelBase window, UserViewModel user)
            : base(window, user)
        {
            // The access-key underscore is stripped so the terms sentence shows the caption as
            // plain text, e.g. "_Create Account" becomes "Create Account".
            Fields = new LorladexCreateAccountFieldsViewModel(this, OkText.Replace("_", string.Empty));
            Fields.PropertyChanged += OnFieldsChanged;
            this.AddPropertyChangedEventHandler(() => Email, (o, t) => OnFieldsChanged(null, null));

            if (user != null)
            {
                Fields._userName = user.Name;
            }

            // The name field is shown only when there is no user to take the name from.
            IsUserNameVisible = User == null;

        }

        /// <summary>
        /// Used when there is no user, so the callback receives the result. A supplied name hides
        /// the name field. allowSkip adds a Skip button that invokes the callback with null.
        /// </summary>
        public LorladexCreateAccountViewModel(BrowserWindowViewModelBase window, Action<OnlineGridsSignInInfo> finishedAuthenticatedAction, string userName = null, bool allowSkip = false)
            : this(window, null)
        {
            _finishedAuthenticatedAction = finishedAuthenticatedAction;
            IsUserNameVisible = userName == null;
            Fields._userName = userName;

            if (allowSkip)
            {
                _additionalButtons = new AdditionalButtonsViewModel(HorizontalAlignment.Left);
                _additionalButtons.Add(StringTranslator.T("_Skip", "User Window"), new RelayCommand(()=> _finishedAuthenticatedAction?.Invoke(null)), false);
            }
        }


        private void OnFieldsChanged(object sender, PropertyChangedEventArgs e)
        {
            _createdMember = null;
            NotifyOfPropertyChange(() => CanSubmit);
        }

        public override bool CanSubmit
        {
            get { return !string.IsNullOrWhiteSpace(Email) && Fields.CanSubmit; }
        }

        /// <summary>
        /// Base checks run first and the field checks run only when they pass, so a taken email is
        /// reported before a password mismatch.
        /// </summary>
        protected override async Task<bool> OnBeforeSubmit()
        {
            return await base.OnBeforeSubmit() && Fields.OnBeforeSubmit(Form);
        }

        protected override async Task OnSubmit(CancellationToken cancellationToken)
        {
            var member = _createdMember ??= await Fields.CreateMemberAsync(User, Email, cancellationToken);

            if (_finishedAuthenticatedAction != null)
            {
                _finishedAuthenticatedAction.Invoke(new OnlineGridsSignInInfo(Email, Fields.Password1, member));
            }
            else if (User != null)
            {
                User.Accounts.OnlineGridsSettings.SetCredentials(Email, Fields.Password1);
                SaveUserAndGoToRoot();
            }
        }
    }
}
