/*
 * Sends the user's description to the crash-reporting service as the message of an exception,
 * under the app name, and shows a success status. After submission, and only if the report was
 * sent, it exits the program when asked to and closes the window with a placeholder result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.CrashReporting;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	/// <summary>
	/// Reports a problem the user describes to the crash-report service. After a crash the program asks for the
	/// description first, and exits once it is sent.
	/// </summary>
	public class ReportProblemViewModel : ReportProblemViewModelBase
	{
		/// <summary>
		/// Set only once the report call completes without throwing. Until then OnAfterSubmit
		/// leaves the page open.
		/// </summary>
		private bool _sent;

		public ReportProblemViewModel(BrowserWindowViewModelBase window, bool exitAfterEnteringInformation)
			: base(window, exitAfterEnteringInformation)
		{
		}

		public override string Name => T("Report a problem", "Help Window");

		[DependsOn(nameof(ProblemDescription))]
		public override bool CanSubmit => !string.IsNullOrWhiteSpace(ProblemDescription);

		protected override async Task OnSubmit(CancellationToken cancellationToken)
		{
			await ServiceContainer.GlobalInstance.GetService<ICrashReportingService>()
				.ReportCrashAsync(PlatformUtility.AppName, new Exception(ProblemDescription));
			_sent = true;
			Form.SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Success, T("Thank you. Your report has been sent.", "Help Window"));
		}

		protected override async Task OnAfterSubmit()
		{
			if (!_sent)
			{
				return;
			}
			if (_exitAfterEnteringInformation)
			{
				// The exit is requested before the window's result is set.
				GridApp.RequestExit();
			}
			await Window.SetResult(new DummySearchResultViewModel());
		}
	}
}
