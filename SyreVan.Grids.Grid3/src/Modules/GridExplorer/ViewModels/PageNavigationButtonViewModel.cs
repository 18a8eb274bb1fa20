/*
 * Base class for explorer page navigation buttons. It holds the owning explorer area, a fixed
 * symbol and a grid position. Caption shows the button's name only while a voice recognition
 * access method is enabled, and Caption is raised again on every user settings change so it
 * follows that setting.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridExplorer.PlugIns.Services;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Symbols;
using SyreVan.Translation;


namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    public abstract class PageNavigationButtonViewModel : GridExplorerTargetViewModel
    {
        protected GridExplorerViewModelBase ExplorerGridArea { get; }

        public PageNavigationButtonViewModel(GridExplorerViewModelBase explorerGridArea, ISymbol symbol, GridCoordinates gridCoords)
        {
            ExplorerGridArea = explorerGridArea;
            Symbol = symbol;
            GridCoordinates = gridCoords;

            AddDisposableEventHandler(h => GridApp.User.UserSettingsChanged += h, h => GridApp.User.UserSettingsChanged -= h, (s, e) => NotifyOfPropertyChange(nameof(Caption)));
        }

		private bool IsVoiceRecognitionEnabled()
		{
			// SingleOrDefault expects at most one voice recognition method and throws if more than
			// one is configured.
			var voiceAccessMethod = GridApp.User.Settings.AccessSettings.AccessMethods
				.OfType<VoiceRecognitionAccessMethod>()
				.SingleOrDefault();

			return voiceAccessMethod != null && voiceAccessMethod.IsEnabled;
		}

		/// <summary>
		/// Empty when voice recognition is off or absent.
		/// </summary>
		public string Caption => IsVoiceRecognitionEnabled() ? Name : string.Empty;

		public ISymbol Symbol { get; }
	}
}
