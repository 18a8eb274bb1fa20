/*
 * Menu entry whose header raises change notification only when it actually changes. The command
 * and default flag are fixed at construction.
 */
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Framework.UI.ViewModels
{
	public class MenuItemViewModel : ViewModelBase
	{
		private string _header;

		public string Header
		{
			get => _header;
			set
			{
				if (_header != value)
				{
					_header = value;
					NotifyOfPropertyChange(nameof(Header));
				}
			}
		}

		public System.Windows.Input.ICommand Command { get; private set; }

		public bool IsDefault { get; private set; }

		public MenuItemViewModel(string header, System.Windows.Input.ICommand command, bool isDefault = false)
		{
			_header = header;
			Command = command;
			IsDefault = isDefault;
		}

		protected override void OnDispose()
		{
			// Drops the command reference on dispose, so Command reads null afterwards.
			Command = null;
			base.OnDispose();
		}
	}
}
