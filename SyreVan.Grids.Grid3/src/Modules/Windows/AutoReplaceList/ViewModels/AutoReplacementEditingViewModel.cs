/*
 * Replacement-text editor for the auto replace tab. It loads the selected item's replacement,
 * writes the user's edits back to that item, and raises TextChanged so the tab can mark itself
 * dirty and revalidate.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels
{
	public class AutoReplacementEditingViewModel : TextEditingViewModel
	{
		public event EventHandler TextChanged;

		public AutoReplacementEditingViewModel(GridEditingContext editingContext, BrowserWindowViewModelBase parent)
			: base(editingContext, parent, editingContext.Settings.ShowSymbols)
		{
		}

		/// <summary>
		/// Pictures can be changed only while symbols are shown.
		/// </summary>
		public override bool CanChangePicture
		{
			get
			{
				return this.ShowSymbols && base.CanChangePicture;
			}
		}

		/// <summary>
		/// Edits caused by switching items are ignored, so loading a replacement is not written
		/// back as a user change.
		/// </summary>
		protected override void CurrentItemTextChanged(bool isChangingSelectedItem)
		{
			if (!isChangingSelectedItem)
			{
				UpdateText();
			}
		}

		private void UpdateText()
		{
			if (SelectedItem == null)
			{
				return;
			}

			SelectedItem.SetText(Text);

			OnTextChanged();
		}

		private void OnTextChanged()
		{
			EventHandler handler = TextChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public AutoReplacementViewModel SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				_selectedItem = value;

				NotifyOfPropertyChange("SelectedItem");

				Text = _selectedItem != null ? _selectedItem.Replacement : null;
			}
		}

		AutoReplacementViewModel _selectedItem;
	}
}
