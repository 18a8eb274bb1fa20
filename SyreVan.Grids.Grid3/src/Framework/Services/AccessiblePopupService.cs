namespace SyreVan.Grids.Grid3.Framework.Services
{
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
	using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
	using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
	using SyreVan.Grids.Storage.Grid3.Styles;
	using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
	using SyreVan.Services;
	using SyreVan.Symbols;

	/// <summary>
	/// The program's accessible popups, windows of the window manager whose buttons are cells the user's access method
	/// selects: message boxes that hand back the button chosen, and the eye gaze positioning guide.
	/// </summary>
	public class AccessiblePopupService : IAccessiblePopupService
	{
		private readonly WindowManager _windowManager;
		private AccessiblePopupViewModel _positionGuide;

		public AccessiblePopupService(WindowManager windowManager)
		{
			_windowManager = windowManager;
		}

		private static UserLanguage Language => GridApp.Locales[GridApp.CurrentGridSet.Settings.Language].Settings;

		private static AccessiblePopupViewModel CreatePopup(PopupContentViewModelBase content) =>
			new AccessiblePopupViewModel(content, content.UserLanguage, GridApp.RestStates, ServiceContainer.GlobalInstance.GetServiceOrDefault<IComputerControlImplementation>());

		/// <summary>Shows the message until the user selects one of its buttons (or it is closed: the default result), off the UI thread the popup needs.</summary>
		public AccessibleMessageBoxResult ShowAccessibleMessageBox(string message, string title, string? styleKey = null, ISymbol? icon = null, AccessibleMessageBoxButtons buttons = AccessibleMessageBoxButtons.Ok, AccessibleMessageBoxResult defaultResult = AccessibleMessageBoxResult.None)
		{
			var style = styleKey == null ? null : GridSetStyleFactory.CreateStyle(styleKey);
			using var content = new QuestionPopupContentViewModel(message, title, Language, style: style, icon: icon, messageBoxButton: buttons, defaultResult: defaultResult);
			using var popup = CreatePopup(content);
			Task.Run(() => _windowManager.ShowWindowAsync(popup, null)).GetAwaiter().GetResult();
			return content.Result;
		}

		/// <summary>Shows the positioning guide, or closes it if it is shown; the service remembers which until the guide closes (a guide that has closed is not shown, though its end is still being seen to).</summary>
		public void ToggleDisplayPositionGuide()
		{
			var shown = _positionGuide;
			if (shown != null && _windowManager.OpenWindows.Any(w => w.ViewModel == shown))
			{
				_ = shown.RequestCloseWindow();
				return;
			}
			var content = new PositioningGuideContentViewModel(Language);
			var popup = _positionGuide = CreatePopup(content);
			_windowManager.ShowWindowAsync(popup, null).ContinueWith(_ =>
			{
				Interlocked.CompareExchange(ref _positionGuide, null, popup);
				popup.Dispose();
				content.Dispose();
			});
		}
	}
}
