/*
 * Tab that shows a web page starting at InitialUrl, with load state and an error message for the
 * view. IsNavigating reads true until first set, so the tab looks busy from construction until
 * OnNavigated sets it false; HasError is true for any non-blank Error.
 */
using System;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public class WebBrowserTabViewModel : BrowserTabViewModelBase
	{
		private bool? _isNavigating;
		private string _error;

		public override string Name { get; }

		public override bool IsOKVisible => false;

		public bool IsNavigating
		{
			get => _isNavigating.GetValueOrDefault(true);
			set
			{
				_isNavigating = value;
				NotifyOfPropertyChange(nameof(IsNavigating));
			}
		}

		public string Error
		{
			get => _error;
			set
			{
				_error = value;
				NotifyOfPropertyChange(nameof(Error));
			}
		}

		[DependsOn(nameof(Error))]
		public bool HasError => !string.IsNullOrWhiteSpace(Error);

		public WebBrowserTabViewModel(BrowserWindowViewModelBase window, string name, Uri initialUrl) : base(window)
		{
			Name = name;
			InitialUrl = initialUrl;
		}

		public Uri InitialUrl { get; }

		public virtual void OnNavigated(Uri url)
		{
			IsNavigating = false;
		}
	}
}
