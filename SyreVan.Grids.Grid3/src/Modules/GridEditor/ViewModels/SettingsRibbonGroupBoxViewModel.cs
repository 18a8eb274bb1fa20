/*
 * Supplies the labels and commands for the settings group of a grid window's ribbon. Each command
 * is created on first read and cached, so its enabled state reflects the parent's active view and
 * the current user at that moment and is not recomputed afterwards. Every command runs through the
 * parent's DoWithDisabledInput. The user, remote-editing and Grid Explorer commands first ask the
 * parent to close its current view and do nothing if that request is refused.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.Tabs;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels;
using SyreVan.Services;
using SyreVan.Translation;
using System.Windows.Input;
using static SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels.GridWindowViewModelBase;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;

public class SettingsRibbonGroupBoxViewModel : ViewModelBase
{
	private readonly GridWindowViewModelBase _parent;
	/// <summary>
	/// Opens user settings for a given view model; the Type argument is passed as null here.
	/// </summary>
	private readonly Func<ClosableViewModelBase, Type, Task> _openUserSettings;
	private readonly IWindowManager _windowManager;

	private ICommand? _remoteEditingCommand;
	private ICommand? _stopRemoteEditingCommand;
	private ICommand? _changeUserCommand;
	private ICommand? _gridExplorerCommand;
	private ICommand? _openUserSettingsCommand;
	private ICommand? _openHelpCommand;
	private ICommand? _showNotificationsCommand;

	public UserViewModel CurrentUser => GridApp.User;

	public ICommand RemoteEditingCommand
	{
		// Enabled only in the Explorer view for a local user, the opposite user state to
		// StopRemoteEditingCommand. The window manager is fetched from the global container when
		// the command runs, not taken from _windowManager.
		get => _remoteEditingCommand ??= CreateSettingsButtonCommand(
			ViewClosingReason.TabClosing,
			() => ServiceContainer.GlobalInstance
			                      .GetService<IWindowManager>()
			                      .ShowUsersWindow(UsersWindowTab.RemoteEditing),
			isEnabled: _parent.ActiveViewType == ActiveViewType.Explorer && !GridApp.User.IsRemoteUser
		);
	}

	public ICommand StopRemoteEditingCommand
	{
		get => _stopRemoteEditingCommand ??= CreateSettingsButtonCommand(
			ViewClosingReason.UserClosing,
			() => _windowManager.ShowUsersWindow(UsersWindowTab.Default),
			_parent.ActiveViewType == ActiveViewType.Explorer && GridApp.User.IsRemoteUser
		);
	}

	public ICommand ChangeUserCommand
	{
		get => _changeUserCommand ??= CreateSettingsButtonCommand(
			ViewClosingReason.TabClosing,
			() => ServiceContainer.GlobalInstance
			                      .GetService<IWindowManager>()
			                      .ShowUsersWindow(UsersWindowTab.Users),
			isEnabled: _parent.ActiveViewType == ActiveViewType.Explorer && !GridApp.User.IsRemoteUser
		);
	}

	public string GridExplorerLabel => StringTranslator.T("Grid Explorer", "Grid Editor");
	public ICommand GridExplorerCommand
	{
		// Enabled everywhere except the Explorer view. After a ViewChanging close is granted, it
		// awaits SetCurrentGridSetAsync.
		get => _gridExplorerCommand ??= new RelayCommand(
			async () => await _parent.DoWithDisabledInput(async () =>
			{
				if (_parent.RequestCloseView(ViewClosingReason.ViewChanging))
				{
					await GridApp.SetCurrentGridSetAsync();
				}
			})
		)
		{
			IsEnabled = _parent.ActiveViewType != ActiveViewType.Explorer,
		};
	}

	public string OpenUserSettingsLabel => StringTranslator.T("Settings", "Grid Editor");
	public ICommand OpenUserSettingsCommand => _openUserSettingsCommand ??= new RelayCommand(
		async () => await _parent.DoWithDisabledInput(async () => await _openUserSettings(_parent, null))
	)
	{
		// Disabled only for a remote user whose active view is neither Editor nor Viewer, such as
		// Explorer.
		IsEnabled = !GridApp.User.IsRemoteUser ||
		            _parent.ActiveViewType == ActiveViewType.Editor ||
		            _parent.ActiveViewType == ActiveViewType.Viewer,
	};

	public string OpenUserSettingsToolTip => _parent.ActiveViewType != ActiveViewType.Explorer
		? StringTranslator.T("Open settings for this grid set, user and computer.", "Grid Editor ToolTips")
		: StringTranslator.T("Open settings for this user and computer.", "Grid Explorer");

	public string OpenHelpLabel => StringTranslator.T("Help", "Grid Editor ToolTips");
	/// <summary>
	/// The help and notifications commands set no enabled state and close no view before running.
	/// </summary>
	public ICommand OpenHelpCommand => _openHelpCommand ??= new DelegateCommand(
		async () => await _parent.DoWithDisabledInput(async () => await HelpTabViewModelBase.ShowHelpWindow(_parent))
	);

	public ICommand ShowNotificationsCommand => _showNotificationsCommand ??= new DelegateCommand(
		async () => await _parent.DoWithDisabledInput(async () => await NotificationsTabViewModel.Show(_parent, _openUserSettings))
	);

	public SettingsRibbonGroupBoxViewModel(GridWindowViewModelBase parent,
	                                       Func<ClosableViewModelBase, Type, Task> openUserSettings,
	                                       IWindowManager windowManager = null)
	{
		_parent = parent;
		_openUserSettings = openUserSettings;
		// A missing window manager is resolved from the global service container.
		_windowManager = windowManager ?? ServiceContainer.GlobalInstance.GetService<IWindowManager>();
	}

	/// <summary>
	/// The isEnabled value is fixed when the command is built, and the action runs only when the
	/// parent accepts closing the view for the given reason.
	/// </summary>
	private ICommand CreateSettingsButtonCommand(ViewClosingReason reason, Action action, bool isEnabled)
	{
		return new RelayCommand(() => _parent.DoWithDisabledInput(
			() =>
			{
				if (_parent.RequestCloseView(reason))
				{
					action();
				}
			}
		))
		{
			IsEnabled = isEnabled,
		};
	}
}
