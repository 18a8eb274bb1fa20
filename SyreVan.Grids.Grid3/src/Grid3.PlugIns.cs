/*
 * The rest of GridApp: the plug-ins the program knows, and closing the current grid set.
 * PlugInDefinitions holds one definition of every plug-in, made once; each definition says itself whether it is
 * available under GridApp.PlugInSet (IsPlugInAvailable), which the plug-in manager, the command definitions and the
 * editors respect. To add a plug-in, add its definition to the list below.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Clock;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.DeliberateCrash;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Miscellaneous;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.NoWorkspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.SpeechPrivate;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Symoji;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Timer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.WebAddress;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;


namespace SyreVan.Grids.Grid3
{
	public static partial class GridApp
	{
		/// <summary>
		/// Every caller enumerates the same array. The definitions are therefore shared objects,
		/// and the order listed here is the order seen by GetSpecialCellInfo, AutoContentTypes and
		/// every other consumer.
		/// </summary>
		public static IEnumerable<IPlugInDefinition> PlugInDefinitions
		{
			get
			{
				// The array is built on the first read and kept in _plugInDefinitions, and later
				// reads return that same array and the same instances. GetSpecialCellInfo takes
				// SingleOrDefault over the answers of all definitions for a cell type and subtype,
				// so two definitions answering the same pair make it throw. AutoContentTypes uses
				// each page command definition as a dictionary key, so two definitions sharing one
				// make its first read throw.
				return _plugInDefinitions ??= new IPlugInDefinition[]
				{
				new AccessPlugInDefinition(),
				new AutoContentPlugInDefinition(),
				new BattleShipsPlugInDefinition(),
				new CalculatorPlugInDefinition(),
				new ChatPlugInDefinition(),
				new ClockPlugInDefinition(),
				new ComputerControlKeyboardPlugInDefinition(),
				new ComputerControlPlugInDefinition(),
				new ComputerSessionPlugInDefinition(),
				new ContactsPlugInDefinition(),
				new DeliberateCrashPlugInDefinition(),
				new EmailPlugInDefinition(),
				new EnvironmentControlPlugInDefinition(),
				new GrammarPlugInDefinition(),
				new IOSDevicePlugInDefinition(),
				new InteractiveLearningPlugInDefinition(),
				new MessageBankingPlugInDefinition(),
				new MineSweeperPlugInDefinition(),
				new MiscellaneousPlugInDefinition(),
				new MusicVideoPlugInDefinition(),
				new NavigationPlugInDefinition(),
				new NoWorkspacePlugInDefinition(),
				new OfflineWebBrowserPlugInDefinition(),
				new PhonePlugInDefinition(),
				new PhotosPlugInDefinition(),
				new PredictionPlugInDefinition(),
				new SettingsPlugInDefinition(),
				new SmsPlugInDefinition(),
				new SpeechPlugInDefinition(),
				new SpeechPrivatePlugInDefinition(),
				new SymojiPlugInDefinition(),
				new TimerPlugInDefinition(),
				new WebAddressPlugInDefinition(),
				new WebBrowserPlugInDefinition(),
				new WordProcessorPluginDefinition(),
				};
			}
		}

		/// <summary>Closes the current grid set, if one is open.</summary>
		public static Task SetCurrentGridSetAsync() => SetCurrentGridSetAsync(false, null);
	}
}
