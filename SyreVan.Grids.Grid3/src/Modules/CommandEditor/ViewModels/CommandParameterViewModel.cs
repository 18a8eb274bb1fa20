/*
 * Wraps one parameter editor with the label, validity, validation message, sort order and
 * visibility shown for it. Every setter raises a change notification, even when the value is
 * unchanged.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class CommandParameterViewModel : ViewModelBase
	{
		#region Fields

		private readonly CommandParameterEditorViewModelBase _editor;
		private string _label;
		private bool _isValid;
		private string _validationMessage;
		private int _sortOrder;

		#endregion

		#region Properties

		public CommandParameterEditorViewModelBase Editor => _editor;

		public string Label
		{
			get => _label;
			set
			{
				_label = value;
				NotifyOfPropertyChange(nameof(Label));
			}
		}

		public bool IsValid
		{
			get => _isValid;
			set
			{
				_isValid = value;
				NotifyOfPropertyChange(nameof(IsValid));
			}
		}

		public string ValidationMessage
		{
			get => _validationMessage;
			set
			{
				_validationMessage = value;
				NotifyOfPropertyChange(nameof(ValidationMessage));
			}
		}

		public int SortOrder
		{
			get => _sortOrder;
			set
			{
				_sortOrder = value;
				NotifyOfPropertyChange(nameof(SortOrder));
			}
		}

		public bool IsVisible
		{
			get => _isVisible;
			set
			{
				_isVisible = value;
				NotifyOfPropertyChange(nameof(IsVisible));
			}
		}

		/// <summary>
		/// Visibility starts as true, so a parameter is shown until something sets IsVisible to
		/// false.
		/// </summary>
		private bool _isVisible = true;	

		#endregion

		#region Constructors

		public CommandParameterViewModel(CommandParameterEditorViewModelBase editor)
		{
			// A new parameter starts valid, and the editor is passed through AddDisposable, whose
			// result is kept as the editor.
			_isValid = true;
			_editor = AddDisposable(editor);
		}

		#endregion
	}
}
