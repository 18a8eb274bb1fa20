/*
 * Browser window that holds exactly one tab. The tab is built by createTabFunc, which receives
 * this window, and is shown at once. The title and cancel visibility come from that tab, and the
 * cancel text falls back to the base text when none is given.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Common;
using System;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public class SingleTabBrowserWindowViewModel
			: BrowserWindowViewModelBase
	{
		private readonly string _cancelText;
		public readonly BrowserTabViewModelBase _tabViewModelBase;

		public SingleTabBrowserWindowViewModel(Func<BrowserWindowViewModelBase, BrowserTabViewModelBase> createTabFunc, string windowIcon = @"\Resources\WindowIcons\grid3.png", Size? initialSize = null, string cancelText = null)
		{
			WindowIcon = windowIcon;
			// When no size is given, Size.Empty is used.
			InitialSize = initialSize ?? Size.Empty;
			_cancelText = cancelText;
			// AddDisposable makes the window dispose the tab along with itself.
			_tabViewModelBase = AddDisposable(createTabFunc(this));
			Tabs.GoToPage(_tabViewModelBase);
		}

		public override string WindowTitle => Tabs.CurrentPage.Name;
		public override string WindowIcon { get; }
		public override Size InitialSize { get; }
		public override string CancelText => _cancelText ?? base.CancelText;

		public override bool IsCancelVisible
		{
			get => _tabViewModelBase.IsCancelVisible;
			set
			{
				// The state lives on the tab; the window raises its own notification so bindings
				// to the window update.
				_tabViewModelBase.IsCancelVisible = value;
				NotifyOfPropertyChange(() => IsCancelVisible);
			}
		}
	}
}
