/*
 * Provides the shared content of the help tab: translated headings and descriptions for the About
 * and release-notes entries, commands that open those pages inside the current browser window, and
 * a static helper that opens the help window itself.
 */
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using System.Windows.Input;
using SyreVan.Common;
using SyreVan.Translation;
using static SyreVan.Translation.StringTranslator;
using static SyreVan.Translation.CasingHelper;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public abstract class HelpTabViewModelBase : BrowserTabViewModelBase
	{
		private ICommand _aboutCommand;
		private ICommand _changelogCommand;

		protected HelpTabViewModelBase(BrowserWindowViewModelBase window) : base(window)
		{
		}

		public override bool IsOKVisible => false;

		public string AboutHeader => string.Format(T("About {0}", "About Window"), PlatformUtility.AppName);
		public string AboutDescription => T("Credits, licences and attributions.", "Help Window");

		/// <summary>
		/// The command is created on first read and then cached; each execution builds a new
		/// AboutTabViewModel, registers it through AddDisposable and navigates to it.
		/// </summary>
		public ICommand AboutCommand => _aboutCommand
			?? (_aboutCommand = new DelegateCommand(() => GoToPage(AddDisposable(new AboutTabViewModel(Window)))));

		/// <summary>
		/// Unlike the Name of ChangelogTabViewModel, this heading is recomputed on every read.
		/// </summary>
		public string ChangelogHeader => CasingHelper.GetOperatingSystemCase(T("Release notes", "Help Window"));
		public string ChangelogDescription => string.Format(T("Release notes for each version of {0}.", "Help Window"), PlatformUtility.AppName);

		public ICommand ChangelogCommand => _changelogCommand
			?? (_changelogCommand = new DelegateCommand(() => GoToPage(AddDisposable(new ChangelogTabViewModel(Window)))));

		public static async Task ShowHelpWindow(ClosableViewModelBase parent)
		{
			// The window's single tab is produced by the window manager's help-tab factory, and
			// this window view model is disposed once the awaited show call completes.
			using var viewModel = new SingleTabBrowserWindowViewModel(
				w => ServiceContainer.GlobalInstance.GetService<IWindowManager>().CreateHelpTabViewModel(w),
				"\\Resources\\WindowIcons\\help.png",
				null,
				T("Close", "General"));

			if (PlatformUtility.PlatformType == PlatformType.macOS)
			{
				viewModel.IsCancelVisible = false;
			}

			await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSingleTabBrowserWindowAsync(
				viewModel, parent
			);
		}
	}
}
