/*
 * Abstract base for one account page in the settings browser. Derived classes supply the
 * connection state, image, connected account name and normal description, and the base builds the
 * shown values from them. The account counts as enabled only while UnavailableDescription is null,
 * and any text there replaces the normal tab description. ConfigureCommand asks the parent tab to
 * open this page, and it can run only while the account is enabled.
 */
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public abstract class AccountViewModelBase : BrowserTabViewModelBase
    {
        private readonly BrowserTabViewModelBase _parent;
        private ICommand _configureCommand;

        protected abstract string ConnectedAccountName { get; }
        public abstract bool IsConnected { get; }
        public abstract string Image { get; }
        protected abstract string AvailableDescription { get; }

        /// <summary>
        /// Any non-null UnavailableDescription from an override disables the account, even an empty
        /// string.
        /// </summary>
        [DependsOn(nameof(UnavailableDescription))]
        public bool IsAccountEnabled => UnavailableDescription == null;

        [DependsOn(nameof(UnavailableDescription))]
        public override string TabDescription => UnavailableDescription ?? AvailableDescription;

        [DependsOn(nameof(Status))]
        public string NameWithStatus => IsConnected && Status != null ? $"{Name} ({Status})" : Name;

        public string Status => ConnectedAccountName;

        public virtual string UnavailableDescription => null;

        public virtual string SummaryError => null;

        public ICommand ConfigureCommand
        {
            get
            {
                // The command is built once and reused. WithNotifier re-checks CanExecute when
                // IsAccountEnabled changes, and the notifier is handed to AddDisposable.
                return _configureCommand ?? (_configureCommand = new DelegateCommand(
                           () => { _parent.GoToPage(this); },
                           () => IsAccountEnabled ).WithNotifier(this, d => AddDisposable(d), vm => vm.IsAccountEnabled));
            }
        }

        protected AccountViewModelBase(BrowserWindowViewModelBase window, BrowserTabViewModelBase parent)
            : base(window)
        {
            _parent = parent;
        }
    }
}
