/*
 * Base for items shown in search result panels. Subclasses supply Caption, and whether it is empty
 * decides ShowCaption and HasToolTip. The double-click command is created once, on first access,
 * and raises ItemDoubleClicked with this item. ImageSymbol raises a notification only when the
 * reference changes, while IsLoadingImage raises one on every set.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Logging;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Windows.Input;
using System;
using System.Windows;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public abstract class SearchResultViewModelBase
		: ViewModelBase
	{
		private readonly string _groupName;

		private ICommand _itemDoubleClickedCommand;
		/// <summary>
		/// Internal, so only code in this assembly can subscribe.
		/// </summary>
		internal event EventHandler<ValueEventArgs<SearchResultViewModelBase>> ItemDoubleClicked;

		protected ISymbol _imageSymbol;
		private bool _isLoadingImage;

		protected SearchResultViewModelBase(string groupName = null)
		{
			_groupName = groupName;
		}

		public abstract string Caption
		{
			get;
		}

		public virtual string GroupName => _groupName;

		public virtual bool ShowCaption => !string.IsNullOrEmpty(Caption);
		public bool HasToolTip => !string.IsNullOrEmpty(Caption);

		public virtual bool IsEnabled => true;

		public ICommand ItemDoubleClickedCommand
		{
			get
			{
				return _itemDoubleClickedCommand ?? (_itemDoubleClickedCommand = new RelayCommand(
					() =>
					{
						ItemDoubleClicked?.Invoke(this, new ValueEventArgs<SearchResultViewModelBase>(this));
					}));
			}
		}

		public virtual ISymbol ImageSymbol
		{
			get { return _imageSymbol; }
			set
			{
				// Because ISymbol is an interface, this compares references, so setting the same
				// instance again raises no notification.
				if (_imageSymbol != value)
				{
					_imageSymbol = value;
					NotifyOfPropertyChange(() => ImageSymbol);
				}
			}
		}

		public bool IsLoadingImage
		{
			get { return _isLoadingImage; }
			set
			{
				_isLoadingImage = value;
				NotifyOfPropertyChange(() => IsLoadingImage);
			}
		}
	}
}
