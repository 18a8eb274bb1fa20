/*
 * Tracks whether a menu is open, and while it is, holds two tokens. One comes from the eye gaze
 * device factory and hides auto monitors; the other comes from the input manager and disables
 * input. OpenMenuCommand opens the menu and hides the screen point renderer. Closing records a
 * timestamp that OnMouseLeftButtonDown uses to swallow an immediate reopen. Disposal releases both
 * tokens and stops any new auto-monitor hiding.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.EyeGaze;

namespace SyreVan.Grids.Grid3.Framework.UI.ViewModels
{
	public class MenuViewModel : ViewModelBase
	{
		public virtual Color Background => MenuBarBackground;

		public virtual Color Foreground => Colors.Black;

		public virtual Color TextColor => Color.FromRgb(99, 99, 99);

		private readonly ScreenPointRenderer _screenPointRenderer;
		protected readonly Func<InputManager> GetInputManager;
		private bool _disposed;

		private bool _ignoreNextOpenMenuCommand;

		/// <summary>
		/// Recomputed only on each mouse down. If the menu closed 40 ms earlier, the next open
		/// command does nothing; at 150 ms it opens.
		/// </summary>
		public void OnMouseLeftButtonDown()
			=> _ignoreNextOpenMenuCommand = (DateTime.UtcNow - _menuCloseTimestamp).TotalMilliseconds < 100;

		private System.Windows.Input.ICommand _openMenuCommand;

		/// <summary>
		/// Enabled only while the menu is closed. The notifier watching IsMenuOpen is registered
		/// for disposal with this view model.
		/// </summary>
		public System.Windows.Input.ICommand OpenMenuCommand => _openMenuCommand ??= new DelegateCommand(
			() =>
			{
				if (!_ignoreNextOpenMenuCommand)
				{
					IsMenuOpen = true;
					_screenPointRenderer.Hide();
				}
			},
			() => !IsMenuOpen
		).WithNotifier(this, n => AddDisposable(n), vm => vm.IsMenuOpen);

		private bool _isMenuOpen;

		private IDisposable _hideAutoMonitorTokens;

		public virtual bool IsMenuOpen
		{
			get => _isMenuOpen;
			set
			{
				if (_isMenuOpen != value)
				{
					if (!value)
					{
						// Store the timestamp of when this menu is closing. This is to distinguish
						// between this menu closing (via a button press) and the same button press
						// reopening the menu (while the mouse button is down) afterwards.
						_menuCloseTimestamp = DateTime.UtcNow;
					}
					_isMenuOpen = value;

					// Any earlier token is released before deciding, so at most one is held, and
					// none is requested after disposal.
					_hideAutoMonitorTokens?.Dispose();
					_hideAutoMonitorTokens = _isMenuOpen && !_disposed
						? ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().HideAllAutoMonitors()
						: null;

					// Disable all the eye gaze buttons while the menu is open
					var inputManager = GetInputManager();
					// No input token is taken when GetInputManager returns null. The token is
					// released on closing.
					var shouldPauseInput = value && inputManager != null;
					if (shouldPauseInput && _menuOpenToken == null)
					{
						_menuOpenToken = inputManager.GetDisablingToken(true);
					}
					else if (!shouldPauseInput && _menuOpenToken != null)
					{
						_menuOpenToken.Dispose();
						_menuOpenToken = null;
					}

					NotifyOfPropertyChange(nameof(IsMenuOpen));
				}
			}
		}

		public static Color MenuBarBackground { get; } = Color.FromArgb(255, 241, 241, 242);

		public static Color MenuBarAccent { get; } = Color.FromArgb(255, 229, 229, 229);

		/// <summary>
		/// Starting at construction time means a mouse down within 100 ms of creation is also
		/// ignored.
		/// </summary>
		private DateTime _menuCloseTimestamp = DateTime.UtcNow;
		private IDisposable _menuOpenToken;

		public MenuViewModel(ScreenPointRenderer screenPointRenderer, Func<InputManager> getInputManager)
		{
			_screenPointRenderer = screenPointRenderer;
			GetInputManager = getInputManager;
			AddDisposeAction(
				() =>
				{
					_disposed = true;
					_hideAutoMonitorTokens?.Dispose();
					_menuOpenToken?.Dispose();
					_menuOpenToken = null;
				}
			);
		}
	}
}
