/*
 * Adds a "Report a problem" entry to the help page; its command opens the report page inside the
 * same window.
 */
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	/// <summary>The help page of the desktop program: about, release notes, and reporting a problem.</summary>
	public class HelpTabViewModel : HelpTabViewModelBase
	{
		private ICommand _reportProblemCommand;

		public HelpTabViewModel(BrowserWindowViewModelBase window) : base(window)
		{
		}

		public override string Name => T("Help", "Help Window");

		public string ReportProblemHeader => T("Report a problem", "Help Window");
		public string ReportProblemDescription => T("Tell us what went wrong.", "Help Window");

		/// <summary>
		/// The command is created once. Each run builds a new report page with
		/// exitAfterEnteringInformation set to false, so sending a report from here never exits the
		/// program.
		/// </summary>
		public ICommand ReportProblemCommand => _reportProblemCommand
			?? (_reportProblemCommand = new DelegateCommand(() => GoToPage(AddDisposable(new ReportProblemViewModel(Window, false)))));
	}
}
