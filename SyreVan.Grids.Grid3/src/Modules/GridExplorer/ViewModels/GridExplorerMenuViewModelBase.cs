/*
 * Menu commands for the grid explorer, each acting on the parent explorer view model passed in at
 * construction. Commands are created on first read, cached in their backing fields, and their
 * event subscriptions or view models are registered with AddDisposable. New-folder and
 * toggle-editing commands re-check whether they can run when the watched parent properties change.
 * Deleting asks for confirmation, removes grid sets through a retry handler, then saves the
 * explorer state. The settings ribbon group, menu-bar toggle and add-grid-set window also go
 * through the same parent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Grid3.Framework.ErrorHandling;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Framework.UI.Windows;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
	public abstract class GridExplorerMenuViewModelBase : MenuViewModel
	{
		private readonly GridWindowViewModelBase _window;
		private readonly GridExplorerViewModelBase _parent;
		public UserViewModel CurrentUser => GridApp.User;

		protected GridExplorerMenuViewModelBase(
			GridExplorerViewModelBase parent,
			GridWindowViewModelBase window,
			ScreenPointRenderer screenPointRenderer,
			Func<InputManager> getInputManager)
			: base(screenPointRenderer, getInputManager)
		{
			_window = window;
			_parent = parent;
		}

		public string NewFolderLabel => StringTranslator.T("Create Folder", "Grid Explorer");
		private ICommand _newFolderCommand;
		public ICommand NewFolderCommand
		{
			get
			{
				// WithNotifier re-queries the can-execute test whenever Pages.ActiveFolder
				// changes, so a folder can only be created while no folder is open.
				return _newFolderCommand ?? (_newFolderCommand =
					new DelegateCommand(
						async () =>
						{
							var folder = await _parent.CreateFolder(StringTranslator.T("New Folder", "Grid Explorer"));
							// The new folder is activated before IsTextBoxFocused is set, so the
							// focus request applies to the activated item.
							await folder.OnActivated();
							folder.IsTextBoxFocused = true;
						},
						() => _parent.Pages.ActiveFolder == null)
						.WithNotifier(_parent.Pages, x => AddDisposable(x), x => x.ActiveFolder));
			}
		}

		private ICommand _toggleEditingCommand;
		public ICommand ToggleEditingCommand
		{
			get
			{
				// Edit mode can always be left, but it can only be entered when the explorer has
				// items; an empty explorer disables the command unless it is already editing.
				return _toggleEditingCommand ?? (_toggleEditingCommand =
					new DelegateCommand(
						() => _parent.IsEditing = !_parent.IsEditing,
						() => _parent.IsEditing || !_parent.IsEmpty)
						.WithNotifier(_parent, x => AddDisposable(x), x => x.IsEmpty, x => x.IsEditing));
			}
		}
		private ICommand _deleteCommand;
		public ICommand DeleteCommand
		{
			get
			{
				return _deleteCommand ?? (_deleteCommand = new RelayCommand(
					async o =>
					{
						// The parameter is tested against both item types in turn; any other
						// object skips both branches and only reaches the IsEmpty check.
						var gridSet = o as GridSetItemViewModel;

						if (gridSet != null)
						{
							var result = await MessageBoxUtility.ShowAsync(
								String.Format(StringTranslator.T(
									"This will delete the grid set '{0}'.  Are you sure you want to continue?",
									"Grid Explorer"), gridSet.Name),
								StringTranslator.T("Delete Grid Set", "Grid Explorer"),
								PlatformMessageBoxButton.YesNo);
							if (PlatformMessageBoxResult.Yes == result)
							{
								await DeleteGridSetAsync(gridSet);
							}
						}

						var folder = o as FolderItemViewModel;

						if (folder != null)
						{
							// An empty folder is removed with no prompt; a non-empty one asks
							// first, and answering No stops before anything is deleted.
							if (folder.Page.Items.Count > 0)
							{
								var deleteGridSetsResult = await MessageBoxUtility.ShowAsync(
									string.Format(
										StringTranslator.T(
											"The folder '{0}' and the grid sets it contains will be deleted.\n\nAre you sure you want to continue?",
											"Grid Explorer"), folder.Name),
									StringTranslator.T("Delete Folder", "Grid Explorer"), PlatformMessageBoxButton.YesNo);
								if (PlatformMessageBoxResult.No == deleteGridSetsResult)
								{
									return;
								}
								// ToList loops over a copy, so changes to Items while grid sets
								// are deleted do not affect the loop.
								foreach (GridSetItemViewModel gridSetItemViewModel in folder.Page.Items.ToList())
								{
									await DeleteGridSetAsync(gridSetItemViewModel);
								}
							}
							// The folder is removed only after its grid sets have been processed,
							// and the explorer state is then saved.
							_parent.RemoveItem(folder);
							_parent.BeginSaveGridSetsInfo();
						}

						// Once the last item is gone, edit mode is switched off, in line with
						// ToggleEditingCommand, which cannot enter editing on an empty explorer.
						if (_parent.IsEmpty)
						{
							_parent.IsEditing = false;
						}
					}));
			}
		}

		private async Task<bool> DeleteGridSetAsync(GridSetItemViewModel item)
		{
			// The delete runs through the persister retry handler, which uses this message when
			// asking whether to try again; its bool result is returned to the caller.
			return await PersisterExceptionHandler.TryActionWithRetry(
				() => _parent.DeleteGridSet(item, true),
				StringTranslator.T(
					"Failed to delete this grid set. Would you like to try again?",
					"Grid Editor Prompts"));
		}

		private SettingsRibbonGroupBoxViewModel _settingsRibbonGroup;
		public SettingsRibbonGroupBoxViewModel SettingsRibbonGroup =>
			_settingsRibbonGroup ?? (_settingsRibbonGroup =
				AddDisposable(new SettingsRibbonGroupBoxViewModel(_window,
					async (w, t) =>
					{
						// Remote users only see a message, and no settings window is opened.
						if (GridApp.User.IsRemoteUser)
						{
							await MessageBoxUtility.ShowAsync(StringTranslator.T(
								"You can not change user settings when remote editing.", "Grid Explorer"),
								StringTranslator.T("Remote Editing", "Grid Explorer"));
							
							return;
						}
						{
							// Access targets are refreshed before the window opens. After the
							// awaited window closes, input, title bar and CurrentUser bindings are
							// refreshed to pick up any changed settings.
							_parent.RefreshAccessTargets(true);
							await ServiceContainer.GlobalInstance
								.GetService<IWindowManager>().ShowSettingsWindow(w, t, null, null, _parent.GetGridSetLanguages(), false);
							_parent.RefreshInputSystem();
							_parent.UpdateShowViewerTitleBarType();
							NotifyOfPropertyChange("CurrentUser");
						}
					})));

		private ICommand _toggleMenuBarCommand;
		public ICommand ToggleMenuBarCommand => _toggleMenuBarCommand ?? (_toggleMenuBarCommand =
			new RelayCommand(p =>
				{
					// While editing, the menu bar visibility is left unchanged.
					if (!_parent.IsEditing)
					{
						_parent.IsMenuBarVisible = !_parent.IsMenuBarVisible;
					}
				}));

		private ICommand _addGridSetCommand;
		public ICommand AddGridSetCommand => _addGridSetCommand ?? (_addGridSetCommand =
			new RelayCommand(async o =>
				{
					var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
					// Input is disabled while the add-grid-set window is open; if InputManager is
					// null, the using block gets null and disposes nothing.
					using (_parent.InputManager?.GetDisablingToken())
					{
						await windowManager.ShowAddGridSetWindow(_window, _parent);
					}
				}));

		/// <summary>
		/// Does nothing here; derived menus override it to react to the parent's IsEditing changes.
		/// </summary>
		internal virtual void OnParentIsEditingChanged()
		{ }

	}
}
