/*
 * View model for the account tab that lists the people allowed to edit the user's grid sets and
 * lets the user invite or remove them through the online grids client. At initialisation, and
 * whenever the user's SyreVan connection changes, RefreshRemoteEditors clears the list and reloads
 * it from the server; AccessedOnlineGrids becomes true only after a load succeeds. Every property
 * change reruns OnPropertyChanged, which enables Add and Remove only after such a load. Add checks
 * the address with the server and asks for confirmation before sending an invitation, and Remove
 * confirms and deletes through the static DeleteRemoteEditorAsync, which other tabs can call with
 * their own client.
 */
using SyreVan.Services;
namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Annotations;
    using ComponentModel;
    using Framework.User;
    using Grids.Grid3.Framework.UI.ViewModels;
    using Logging;
    using Modules.Windows.Framework.ViewModels;
    using Storage;
    using Storage.Synchronisation;
    using Storage.Synchronisation.OnlineGrids;
    using Threading;
    using Util;
    using Collections.Generic;
    using Framework;
    using Framework.Synchronisation;
    using Framework.UI;
    using GridExplorer.ViewModels;
    using Services;
    using Translation;

    public class RemoteEditingViewModel : AccountViewModelBase
    {
        private readonly UserViewModel _user;
        private readonly IRemoteEditingService _remoteEditingService;

        /// <summary>
        /// Set false at the start of every refresh and true only after the editors were fetched, so
        /// both commands stay disabled until then.
        /// </summary>
        private bool _accessedOnlineGrids;
        private RemoteEditorViewModel? _selectedItem;

        private readonly RelayCommand _addCommand;
        private readonly RelayCommand _removeCommand;

        public override string Name { get; } = StringTranslator.T("Remote Editors");
        protected override string AvailableDescription { get; } = StringTranslator.T("Choose who can edit your grid sets.");

        public override bool CanScroll => false;

        public bool AccessedOnlineGrids
        {
            get => _accessedOnlineGrids;
            set
            {
                _accessedOnlineGrids = value;
                NotifyOfPropertyChange(nameof(AccessedOnlineGrids));
            }
        }

        public BulkChangeObservableCollection<RemoteEditorViewModel> Items { get; }
        public RemoteEditorViewModel? SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                NotifyOfPropertyChange(nameof(SelectedItem));
            }
        }

        public ICommand AddCommand => _addCommand;

        public ICommand RemoveCommand => _removeCommand;

        /// <summary>
        /// Null when the feature is unavailable or the list is empty, otherwise the editor count as
        /// text; for example, three editors give "3".
        /// </summary>
        protected override string? ConnectedAccountName => UnavailableDescription != null || !Items.Any() ? null : Items.Count.ToString();

        /// <summary>
        /// Both accounts must be connected, because editing is offered only with SyreVan and
        /// Dropbox linked.
        /// </summary>
        public override bool IsConnected => _user.IsConnectedToSyreVanAccount && _user.IsConnectedToDropboxAccount;

        public override string Image =>
            PlatformUtility.PlatformType == PlatformType.Windows ? "remoteEditorsIcon" : "/Resources/ServiceIcons/RemoteEditing.png";

        /// <summary>
        /// The licence check on Windows comes first, then a missing Dropbox connection, and only
        /// then the base class's reason.
        /// </summary>
        public override string? UnavailableDescription
        {
            get
            {
                if (PlatformUtility.PlatformType == PlatformType.Windows && GridApp.HasApplicationLicence == false)
                {
                    return string.Format(StringTranslator.T("Remote Editing is not available because {0} is not licenced."), PlatformUtility.AppName);
                }

                if (_user.IsConnectedToDropboxAccount == false)
                {
                    return StringTranslator.T("Remote Editing is not available because you are not connected to Dropbox.");
                }

                return base.UnavailableDescription;
            }
        }

        private string? _email;
        private OnlineGridsClient? _onlineGridsClient;

        /// <summary>
        /// The setter clears the form status, so an earlier message is removed while the user
        /// types, and its change notification also recomputes whether Add is enabled.
        /// </summary>
        public string? Email
        {
            get => _email;
            set
            {
                _email = value;
                Form.ResetStatus();
                NotifyOfPropertyChange(nameof(Email));
            }
        }

        public RemoteEditingViewModel(BrowserWindowViewModelBase window, BrowserTabViewModelBase parent, UserViewModel user, IRemoteEditingService? remoteEditingService = null)
            : base(window, parent)
        {
            _user = user;
            _remoteEditingService = remoteEditingService ?? ServiceContainer.GlobalInstance.GetService<IRemoteEditingService>();

            _addCommand = new RelayCommand(Add);
            _removeCommand = new RelayCommand(Remove);
            // Listening to its own notifications lets any property change, such as Email or
            // SelectedItem, update both commands' enabled state.
            PropertyChanged += OnPropertyChanged;

            Items = new BulkChangeObservableCollection<RemoteEditorViewModel>();
            // Items was just created empty, so this leaves SelectedItem null.
            SelectedItem = Items.OrderBy(x => x.Text).FirstOrDefault();

            // Reloads the list when the user signs in to or out of the SyreVan account.
            this.AddPropertyChangedEventHandler(() => user.IsConnectedToSyreVanAccount, async (_, _) => await RefreshRemoteEditors());
        }

        protected override Task Initialization()
        {
            // Runs the refresh on a thread-pool thread; the changes to Items are sent to the UI
            // thread through the dispatcher.
            return Task.Run(RefreshRemoteEditors);
        }

        private async Task RefreshRemoteEditors()
        {
            // Resetting first keeps the commands disabled during the reload and after it when the
            // user is not connected.
            AccessedOnlineGrids = false;
            Form.ResetStatus();

            var dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
            // Items is a bound collection, so it is cleared on the UI thread rather than on the
            // thread-pool thread that runs this refresh.
            dispatcher.InvokeOnUIThread(Items.Clear);
            UpdateRemoteEditorCount();

            if (_user.IsConnectedToSyreVanAccount == false)
            {
                return;
            }

            // A new client is made on each connected refresh and kept for later Add and Remove
            // calls; when the user is not connected, the earlier return leaves the field as it
            // was.
            _onlineGridsClient = OnlineGridsService.CreateClient(_user);

            await Form.DoAsyncAction(FormSubmitProgressStyle.NextOperation, async () =>
            {
                var remoteEditors = await _onlineGridsClient.GetRemoteEditorsAsync();
                var remoteEditorViewModels = remoteEditors.Select(re => new RemoteEditorViewModel(re)).ToList();

                dispatcher.InvokeOnUIThread(() => Items.AddRange(remoteEditorViewModels, false));
                // Reached only if the fetch did not throw, so a failed load leaves both commands
                // disabled.
                AccessedOnlineGrids = true;
                UpdateRemoteEditorCount();

            }, DisableTab);
        }

        /// <summary>
        /// Used as the disable callback for DoAsyncAction; the helper disables the tab when it is
        /// created and enables it again when disposed.
        /// </summary>
        private IDisposable DisableTab()
        {
            return new DisableTabHelper(this);
        }

        private class DisableTabHelper : IDisposable
        {
            private readonly BrowserTabViewModelBase _tab;
            public DisableTabHelper(BrowserTabViewModelBase tab)
            {
                _tab = tab;
                _tab.IsEnabled = false;
            }

            void IDisposable.Dispose()
            {
                _tab.IsEnabled = true;
            }
        }

        private void UpdateRemoteEditorCount()
        {
            // Raises a change for the property named Status, which is not declared here, so the
            // bindings read the updated editor count again.
            NotifyOfPropertyChange("Status");
        }

        /// <summary>
        /// Inside the action, the data-sharing prompt must return OK. The lookup then creates
        /// nothing for unknown addresses. Only a New status leads to the invite prompt and the
        /// creating call. After the action, remoteEditor is null if the first prompt was declined
        /// and is still New if the invite was declined; both cases stop here. A lookup with any
        /// other status skips the invite prompt and is added as it is.
        /// </summary>
        private async void Add(object param)
        {
            // Lowercased with the current culture so the prompts, the server calls and the status
            // message all use the same form of the address.
            string lowerEmail = Email!.ToLower();
            OnlineGridsRemoteEditor? remoteEditor = null;

            if (!await Form.DoAsyncAction(FormSubmitProgressStyle.NextOperation, async () =>
                {
                    if (await _remoteEditingService.ShowDataSharingMessageBoxAsync(lowerEmail) != PlatformMessageBoxResult.OK)
                    {
                        return;
                    }
                    remoteEditor = await GetRemoteEditorDetailsAsync(lowerEmail);
                    if (remoteEditor.Status != OnlineGridsRemoteEditorStatus.New)
                    {
                        return;
                    }
                    if (await _remoteEditingService.ShowInviteMessageBoxAsync(lowerEmail) != PlatformMessageBoxResult.Yes)
                    {
                        return;
                    }
                    
                    remoteEditor = await CreateRemoteEditorAsync(lowerEmail);
                }, DisableNavigation))
            {
                return;
            }

            if (remoteEditor is null || remoteEditor.Status == OnlineGridsRemoteEditorStatus.New)
            {
                return;
            }

            var item = new RemoteEditorViewModel(remoteEditor);

            Items.Add(item);
            // Clearing Email also resets the form status through its setter, so the invitation
            // message has to be set after this line or it would be wiped.
            Email = string.Empty;
            SelectedItem = item;
            UpdateRemoteEditorCount();
            Form.SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Info, string.Format(StringTranslator.T("An invitation email has been sent to {0}."), lowerEmail));
            // Raised last, once the list, selection and status have been updated.
            ItemAdded?.Invoke(this, EventArgs.Empty);
        }

        [ExposedForTesting(Description = "Originally to overcome OnlineGridsClient that didn't have an interface but could probably be refactored now")]
        protected virtual Task<OnlineGridsRemoteEditor> GetRemoteEditorDetailsAsync(string email)
        {
            // allowNonExistent false only looks up the address without creating an editor for an
            // unknown one.
            return _onlineGridsClient!.CreateRemoteEditorAsync(email, allowNonExistent: false);
        }

        [ExposedForTesting(Description = "Originally to overcome OnlineGridsClient that didn't have an interface but could probably be refactored now")]
        protected virtual Task<OnlineGridsRemoteEditor> CreateRemoteEditorAsync(string email)
        {
            // allowNonExistent true allows creating an editor for an address with no existing
            // account, after the invite was accepted.
            return _onlineGridsClient!.CreateRemoteEditorAsync(email, allowNonExistent: true);
        }

        private async void Remove(object param)
        {
            // The item leaves the local list only after the user confirmed and the server deletion
            // went through.
            if (await DeleteRemoteEditorAsync(this, SelectedItem!.Email!, false, _onlineGridsClient!))
            {
                Items.Remove(SelectedItem);
                UpdateRemoteEditorCount();
            }
        }

        /// <summary>
        /// Asks for confirmation with No as the default answer and returns false if the user
        /// declines; otherwise it returns the result of the form action that deletes the entry on
        /// the server, with emailIsEditee passed through as given.
        /// </summary>
        public static async Task<bool> DeleteRemoteEditorAsync(BrowserTabViewModelBase tab, string email, bool emailIsEditee, OnlineGridsClient client)
        {
            var result = await MessageBoxUtility.ShowAsync(
                string.Format(StringTranslator.T("Are you sure you want to remove {0} from your account?"), email), 
                null, 
                PlatformMessageBoxButton.YesNo, 
                PlatformMessageBoxResult.No);

            if (result != PlatformMessageBoxResult.Yes)
            {
                return false;
            }

            return await tab.Form.DoAsyncAction(FormSubmitProgressStyle.NextOperation,
                async () =>
                {
                    await client.DeleteRemoteEditorAsync(email, emailIsEditee);
                },
                tab.DisableNavigation);
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _addCommand.IsEnabled = AccessedOnlineGrids && IsAddCommandEnabled();
            _removeCommand.IsEnabled = AccessedOnlineGrids && SelectedItem != null;
        }

        private bool IsAddCommandEnabled()
        {
            return string.IsNullOrWhiteSpace(Email) == false && Items.Any(x => Email.Equals(x.Email, StringComparison.OrdinalIgnoreCase)) == false;
        }

        public event EventHandler? ItemAdded;
    }
}
