/*
 * Backs the user info tab: profile name and picture, the startup grid set choice, and switching
 * the user between primary and standard account types. The startup choice is a list built once in
 * the constructor from the user's grid sets, with a null-valued Grid Explorer entry at the front.
 * That choice is mapped to and from the display name stored in the user's settings. Changing
 * account type saves the user and refreshes every bound property, and becoming primary first
 * demotes any current primary user. A separate static helper deletes a user's stored archive and
 * then drops them from the user list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Symbols;
using SyreVan.Translation;
using Color = SyreVan.Common.Color;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class InfoViewModel : BrowserTabViewModelBase
    {
        private readonly UserViewModel _user;
        private readonly List<GridSetNameValueViewModel> _gridSets;
        private InfoAditionalButtonsViewModel _additionalButtons;
        private ICommand _turnOnPrimaryUserCommand;
        private ICommand _turnOffPrimaryUserCommand;
        private bool _isDeauthorising;
        private string _deauthoriseError;

        public override bool IsSettingsTab { get; } = true;
        public PictureMenuViewModel PictureMenu { get; }

        public InfoViewModel(BrowserWindowViewModelBase parent, UserViewModel user) :
            base(parent)
        {
            _user = user;
            
            // The picture menu reads and writes the user's name and image through these delegates,
            // so each access uses the current value on _user.
            PictureMenu = AddDisposable(new PictureMenuViewModel(parent,
                () => _user.Name,
                () => _user.ImageBytes,
                i => _user.ImageBytes = (DataSymbol)i, true, null, false));

            //Get list of grid sets to populate Startup drop down, with default added
            _gridSets = GridApp.UserGridSets.GetGridSets().
                Select(g => new GridSetNameValueViewModel (g)).ToList();

            // Index 0 is the Grid Explorer default, whose Value is null, and GridSet relies on
            // this position.
            _gridSets.Insert(0, new GridSetNameValueViewModel(null));
        }

        public override ViewModelBase AdditionalButtons => 
            _additionalButtons ?? (_additionalButtons =
                AddDisposable(new InfoAditionalButtonsViewModel(this)));

        public override string Name => !string.IsNullOrWhiteSpace(_user.Settings.Name) ? 
            _user.Settings.Name : StringTranslator.T("User", "User Settings");

        public string UserName
        {
            get { return User.Name; }
            set
            {
                User.Name = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }

        public string ProfileSectionLabel => StringTranslator.T("Profile", "User Settings");

        public string UserNameLabel => StringTranslator.T("_Name", "User Settings");

        public string UserNameWatermark => StringTranslator.T("Name", "General");

        public UserViewModel User => _user;

        public string StartupSectionLabel => StringTranslator.T("Startup", "User Settings");

        public IList<GridSetNameValueViewModel> GridSets => _gridSets;

        public GridSetNameValueViewModel GridSet
        {
            get
            {
                // Skips the null-valued default so DisplayName is never read on it, then matches
                // the stored name ignoring case. If the setting is null or names a grid set not in
                // the list, the Grid Explorer entry is returned. For example, a stored name of
                // 'home' selects a set shown as 'Home'.
                return 
                    _gridSets.Skip(1).FirstOrDefault(g =>
                        String.Equals(g.Value.DisplayName, _user.Settings.StartupGridSet,
                        StringComparison.CurrentCultureIgnoreCase)) ??
                    _gridSets.First();
            }

            set
            {
                // Choosing the default stores null, which the getter maps back to the Grid
                // Explorer entry.
                _user.Settings.StartupGridSet = 
                    value.Value == null ? null : value.Value.DisplayName;

                NotifyOfPropertyChange(nameof(GridSet));
            }
        }

        public string StartupGridSetDescription =>
            StringTranslator.T(
                "Choose where to start when this user is opened.",
                "User Settings");

        public bool IsGrid3Licenced => GridApp.HasApplicationLicence;

        [DependsOn(nameof(Name))]
        public string PrimaryUserStatusText
        {
            get
            {
                if (_user.Accounts.UserType != UserType.Primary)
                    return string.Format(
                        StringTranslator.T("{0} is not the primary user.", "User Settings"), Name);

                return string.Format(
                    StringTranslator.T("{0} is the primary user.", "User Settings"), Name);
            }
        }

        /// <summary>
        /// Enabled from the licence state read once, when the command is first created, not on each
        /// query.
        /// </summary>
        public ICommand TurnOnPrimaryUserCommand => _turnOnPrimaryUserCommand ?? 
            (_turnOnPrimaryUserCommand = new RelayCommand(async () =>
            {
                // An existing primary user is demoted first. If that is refused or fails, this
                // user keeps its current type.
                if (GridApp.PrimaryUser != null && 
                     !await MakeStandardUser(GridApp.PrimaryUser))
                    return;

                _user.Accounts.UserType = UserType.Primary;
                _user.Save(true, true);
                NotifyOfAllPropertiesChanged();
            }) {IsEnabled = IsGrid3Licenced});

        public ICommand TurnOffPrimaryUserCommand => _turnOffPrimaryUserCommand ?? 
            (_turnOffPrimaryUserCommand = new RelayCommand(async () =>
            {
                await MakeStandardUser(_user);
            }));

        /// <summary>
        /// Returns true only when the online service allows the change and the save succeeds. A
        /// save exception is shown through DeauthoriseError rather than rethrown, and all
        /// properties are refreshed in either case once the service has agreed. A refusal returns
        /// false without changing anything.
        /// </summary>
        private async Task<bool> MakeStandardUser(UserViewModel user)
        {
            if (await OnlineGridsService.CanMakeStandardUser(user))
            {
                try
                {
                    user.Accounts.UserType = UserType.Standard;
                    user.Save(true, true);
                    return true;
                }
                catch (Exception ex)
                {
                    DeauthoriseError = ex.Message;
                }
                finally
                {
                    NotifyOfAllPropertiesChanged();
                }
            }

            return false;
        }

        public bool IsDeauthorising
        {
            get { return _isDeauthorising; }
            set { _isDeauthorising = value; NotifyOfPropertyChange(nameof(IsDeauthorising)); }
        }

        public string DeauthoriseError
        {
            get { return _deauthoriseError; }
            set { _deauthoriseError = value; NotifyOfPropertyChange(nameof(DeauthoriseError)); }
        }

        /// <summary>
        /// Deletes the user's stored archive first. If that fails, the error is rethrown as a
        /// Grid3Exception carrying the folder path, and the user stays in GridApp.Users.
        /// </summary>
        public static void RemoveUser(UserViewModel user)
        {
            try
            {
                GridApp.DataStore.GetArchiveCollection(ArchiveContentType.Grid3)
                    .DeleteArchive(user.FolderName, false);
            }
            catch (Exception ex)
            {
                throw new Grid3Exception(ex,
                    Grid3ErrorCode.UnableToDeleteUser, user.FolderPath);
            }

            GridApp.Users.Remove(user);
        }
    }

    public class GridSetNameValueViewModel : NameValueViewModel<GridSetItem>
    {
        /// <summary>
        /// Computed once for the type, with WPF getting a longer 'Start in' caption than other
        /// platforms.
        /// </summary>
        private static readonly string _explorerCaption =  
            PlatformUtility.PlatformType == PlatformType.Wpf ? 
                StringTranslator.T("Start in Grid Explorer", "User Settings") :
                StringTranslator.T("Grid Explorer", "User Settings");

        //Default to Grid Explorer option
        public GridSetNameValueViewModel(GridSetItem value) : 
            base(value, value == null ? _explorerCaption : GetCaption(value.DisplayName))
        {
        }

        private static string GetCaption(string displayName)
        {
            return PlatformUtility.PlatformType == PlatformType.Wpf
                ? string.Format(StringTranslator.T("Start in {0}", "User Settings"), displayName)
                : displayName;
        }

        private ISymbol _symbol;

        public Color Background { get; private set; }

        public ISymbol Symbol
        {
            get
            {
                // The Grid Explorer entry uses a fixed library symbol.
                if (Value == null)
                    return new LibrarySymbol("[GRID3X]explorer.wmf");

                // The thumbnail and background are loaded on a background task, so this read
                // returns null. The Symbol and Background change notifications then report the
                // loaded values when the task finishes.
                if (_symbol == null)
                {
                    Task.Run(() =>
                    {
                        using (var vm = new GridSetItemViewModel(Value))
                        {
                            _symbol = vm.Thumbnail;
                            Background = vm.BackgroundColour;
                            NotifyOfPropertyChange(nameof(Symbol));
                            NotifyOfPropertyChange(nameof(Background));
                        }
                    });
                }

                return _symbol;
            }
        }
    }
}
