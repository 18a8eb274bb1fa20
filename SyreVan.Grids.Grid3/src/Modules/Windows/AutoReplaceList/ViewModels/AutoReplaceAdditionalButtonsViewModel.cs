/*
 * Holds the extra-buttons state for the auto replace tab, adding only a bindable width on top of
 * the shared base.
 */
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Text.TextProcessing.TextReplacement;

namespace SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels
{
	public class AutoReplaceAdditionalButtonsViewModel : AdditionalButtonsViewModelBase<AutoReplaceListTabViewModel>
	{
		private int _additionalButtonsWidth;

		public AutoReplaceAdditionalButtonsViewModel(AutoReplaceListTabViewModel owner) : base(owner) { }

		public int AdditionalButtonsWidth
		{
			get
			{ 
				return _additionalButtonsWidth; 
			}
			set
			{ 
				_additionalButtonsWidth = value;
				// Notifies on every set, even when the width is unchanged.
				NotifyOfPropertyChange(nameof(AdditionalButtonsWidth));
			}
		}
	}
}
