/*
 * Base for overlays. Setting IsVisible always raises a change notification and then calls the
 * IsVisibleChanged hook, even when the value is unchanged. InputBindings is empty unless a
 * subclass overrides it.
 */
using SyreVan.ComponentModel;
using System.Collections.Generic;

using SyreVan.Grids.Grid3.Framework.Input;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public abstract class OverlayViewModelBase : ViewModelBase
	{
		private bool _isVisible;

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				_isVisible = value;
				NotifyOfPropertyChange(() => IsVisible);
				IsVisibleChanged();
			}
		}
		protected virtual void IsVisibleChanged()
		{
		}

		public virtual IEnumerable<InputKeyBinding> InputBindings
		{
			get
			{
				yield break;
			}
		}
	}
}
