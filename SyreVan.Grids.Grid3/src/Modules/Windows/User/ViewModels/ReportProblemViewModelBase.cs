/*
 * Abstract base for a problem-report form tab that holds the user's description and shows
 * indeterminate progress while the form is submitted.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public abstract class ReportProblemViewModelBase : FormBrowserTabViewModelBase
	{
		/// <summary>
		/// Only stored here, so derived classes can decide what to do once the information has been
		/// entered.
		/// </summary>
		protected readonly bool _exitAfterEnteringInformation;
		private string _problemDescription;

		public ReportProblemViewModelBase(BrowserWindowViewModelBase window, bool exitAfterEnteringInformation) : base(window)
		{
			this._exitAfterEnteringInformation = exitAfterEnteringInformation;
			this.Form.SubmitProgressStyle = FormSubmitProgressStyle.Indeterminate;
		}

		public string ProblemDescription
		{
			get
			{
				return this._problemDescription;
			}
			set
			{
				this._problemDescription = value;
				// A change notification is raised on every set, even if the value is the same.
				this.NotifyOfPropertyChange(nameof(this.ProblemDescription));
			}
		}
	}
}
