/*
 * Sidebar view model for the auto replace tab that keeps a reference to its owning tab and a
 * bindable width.
 */
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels
{
	public class AutoReplaceCustomSidebarViewModel : ViewModelBase
	{
		public AutoReplaceCustomSidebarViewModel(AutoReplaceListTabViewModel owner)
		{
			Owner = owner;
		}

		public AutoReplaceListTabViewModel Owner { get; private set; }

		private int _sideBarWidth;
		public int SideBarWidth
		{
			get
			{
				return _sideBarWidth;
			}
			set
			{
				// Skipping equal values means bindings are notified only on real changes.
				if (_sideBarWidth == value)
				{
					return;
				}
				_sideBarWidth = value;
				NotifyOfPropertyChange(nameof(SideBarWidth));
			}
		}
	}
}
