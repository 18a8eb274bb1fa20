/*
 * Wraps one AutoReplacement model for the list, forwarding Original and Replacement to the model
 * and adding the validation state that the tab's Validate sets. The Original and Replacement
 * setters notify only on real changes, while IsValid and ErrorMessage notify on every assignment.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing.TextReplacement;
using SyreVan.Grids.Grid3.Framework.Locales;

namespace SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels
{
	public class AutoReplacementViewModel : SearchResultViewModel<AutoReplacement>
	{
		[DependsOn(nameof(Original))]
		public override string Caption
		{
			get
			{
				return Original;
			}
		}

		public string Original
		{
			get { return Model.Original; }
			set
			{
				if (Model.Original == value)
				{
					return;
				}

				Model.Original = value;

				NotifyOfPropertyChange("Original");
			}
		}

		public string OriginalLowerCaseTrimmed
		{
			get { return Model.OriginalLowerCaseTrimmed; }
		}

		public TextBase Replacement
		{
			get { return Model.Replacement; }
			set
			{
				if (Model.Replacement == value)
				{
					return;
				}
				Model.Replacement = value;
				NotifyOfPropertyChange(nameof(Replacement));
			}
		}

		[DependsOn(nameof(Replacement))]
		public string ReplacementContent
		{
			get
			{
				if (Replacement == null)
				{
					return null;
				}

				return Replacement.Text;
			}
		}

		/// <summary>
		/// Items start valid; the tab marks new ones invalid in OnAdd.
		/// </summary>
		private bool _isValid = true;

		public bool IsValid
		{
			get { return _isValid; }
			set
			{
				_isValid = value;
				NotifyOfPropertyChange("IsValid");
			}
		}

		private string _errorMessage;

		public string ErrorMessage
		{
			get { return _errorMessage; }
			set
			{
				_errorMessage = value;
				NotifyOfPropertyChange("ErrorMessage");
			}
		}

		public AutoReplacementViewModel(AutoReplacement model)
			: base(null, null, model)
		{
		}

		/// <summary>
		/// Returns a clone so callers can edit the text without changing the stored replacement;
		/// returns null when there is no replacement.
		/// </summary>
		public TextBase GetText()
		{
			if (Replacement == null)
			{
				return null;
			}

			return Replacement.Clone();
		}

		public void SetText(TextBase text)
		{
			// The incoming text is cloned before extraction so the caller's object is not stored;
			// text must not be null.
			Replacement = DocumentController.ExtractSignificantChild(text.Clone());
		}
	}
}
