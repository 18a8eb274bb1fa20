/*
 * Edits a grid set's auto replace list on private copies of its entries and writes them back only
 * when saving, closing or choosing a browser item. The constructor clones the stored entries,
 * listens to replacement edits from the shared TextEditing view model, and makes sure an item is
 * selected. Edits to the original phrase arrive through Original, and replacement edits arrive
 * through OnTextChanged; both mark the list dirty and revalidate the selected item.
 * StorePhraseLinksInGridSet is the one write-back path, used by RequestCloseWindow, OnSave and
 * BrowserItemChosen, and it removes invalid items, after asking unless forced. The forceSave flag
 * decides whether saving and closing store silently or prompt the user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan;
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Controls.CustomColorDialog.Models;
using SyreVan.Grids.Grid3.Framework.UI.Controls.CustomColorDialog.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditingViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Preferences;
using SyreVan.Services;
using SyreVan.Text;
using SyreVan.Text.Phrases;
using SyreVan.Text.TextProcessing.TextReplacement;
using SyreVan.Text.Utility;
using SyreVan.Translation;
using SyreVan.Translation.TranslationApi;
using SyreVan.UI.Video;

namespace SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels
{
	using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings;
	public class AutoReplaceListTabViewModel : EditableTextListTabViewModelBase<AutoReplacementViewModel, AutoReplacement>
	{
		private readonly GridEditingContext _editingContext;
		/// <summary>
		/// When true, saving and closing store changes without prompting and drop invalid items
		/// without asking.
		/// </summary>
		private readonly bool _forceSave;

		private AutoReplaceAdditionalButtonsViewModel _additionalButtons;
		/// <summary>
		/// Mirror of the selected item's original phrase, bound to the original text box.
		/// </summary>
		private string _original;
		private int _originalCaretPosition;

		public event EventHandler OriginalTextChanged;


		public AutoReplacementEditingViewModel TextEditing { get; private set; }

		public override string Name
		{
			get
			{
				return StringTranslator.T("Auto replace", "Auto Replace Window").GetOperatingSystemCase();
			}
		}

		public override bool CanScroll
		{
			get
			{
				return false;
			}
		}


		public GridEditingContext EditingContext
		{
			get
			{
				return _editingContext;
			}
		}

		/// <summary>
		/// The base receives clones, so edits made here leave the grid set untouched until
		/// StorePhraseLinksInGridSet copies them back.
		/// </summary>
		public AutoReplaceListTabViewModel(GridEditingContext editingContext, BrowserWindowViewModelBase parent, bool forceSave)
			: base(parent, ClonePhraseLinks(editingContext.Grid.GridSet.StorageGridSet.AutoReplacements.AutoReplacements), editingContext.Grid.GridSet.Settings, a => new AutoReplacementViewModel(a))
		{
			_editingContext = editingContext;

			_forceSave = forceSave;

			CustomSideBar = new AutoReplaceCustomSidebarViewModel(this);

			TextEditing = new AutoReplacementEditingViewModel(_editingContext, parent);

			AddDisposableEventHandler(h => TextEditing.TextChanged += h, h => TextEditing.TextChanged -= h, OnTextChanged);

			// An empty list gets one new item, blocking on Add, so that First below has an item to
			// select.
			if (!TextItems.Any())
			{
				Add().Wait();
			}

			SelectItem(TextItems.First());
		}

		public override ViewModelBase AdditionalButtons
		{
			get
			{
				return _additionalButtons ?? (_additionalButtons = new AutoReplaceAdditionalButtonsViewModel(this));
			}
		}

		public Action FocusOriginalTextFunction { get; set; }
		public void FocusOriginalText()
		{
			if (FocusOriginalTextFunction != null)
			{
				FocusOriginalTextFunction();
			}
		}

		public string OriginalLabel
		{
			get
			{
				return StringTranslator.T("Original phrase", "Auto Replace Window");
			}
		}
		public string ReplacementLabel
		{
			get
			{
				return StringTranslator.T("Replacement", "Auto Replace Window");
			}
		}
		public string Original
		{
			get { return _original; }
			set
			{
				if (_original == value)
				{
					return;
				}

				_original = value;

				// The inner block runs only when the text differs from the selected item's, so
				// loading an item's own text does not mark the list dirty.
				if (SingleSelectedItem != null && SingleSelectedItem.Original != value)
				{
					SingleSelectedItem.Original = value;
					RefreshAddCommand();
					OnOriginalTextChanged();
					IsDirty = true;
					Validate();
				}

				NotifyOfPropertyChange(nameof(Original));
			}
		}

		private void OnOriginalTextChanged()
		{
			EventHandler handler = OriginalTextChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Two-way binding for caret position within the textbox
		/// </summary>
		public int OriginalCaretPosition
		{
			get
			{
				return _originalCaretPosition;
			}
			set
			{
				_originalCaretPosition = value;
				NotifyOfPropertyChange(nameof(OriginalCaretPosition));
			}
		}

		/// <summary>
		/// Raised after the editing view model writes new replacement text into the selected item,
		/// so the list becomes dirty and the item is rechecked.
		/// </summary>
		private void OnTextChanged(object sender, EventArgs e)
		{
			if (SingleSelectedItem != null)
			{
				IsDirty = true;
				Validate();
			}
		}

		/// <summary>
		/// Builds new AutoReplacement objects, copying Original and cloning Replacement, so the
		/// tab's items do not share replacement text with the stored list.
		/// </summary>
		private static ObservableCollection<AutoReplacement> ClonePhraseLinks(IEnumerable<AutoReplacement> phraseLinks)
		{
			return new ObservableCollection<AutoReplacement>(phraseLinks.Select(x => new AutoReplacement() { Original = x.Original, Replacement = x.Replacement != null ? x.Replacement.Clone() : null }));
		}

		/// <summary>
		/// New items count as invalid until Validate passes them, and focus moves to the original
		/// text box.
		/// </summary>
		protected override void OnAdd(AutoReplacementViewModel viewModel)
		{
			viewModel.IsValid = false;
			FocusOriginalText();
		}


		private ICommand _finishedEditingOriginalText;


		public ICommand FinishedEditingOriginalText
		{
			get { return _finishedEditingOriginalText ?? (_finishedEditingOriginalText = new RelayCommand(() => TextEditing.FocusSymbolTextBoxFunction())); }
		}

		/// <summary>
		/// Sorts with the locale's string comparer for the grid set language; the custom comparer
		/// also uses the selected item's original to place items whose original is empty, and live
		/// sorting reorders the list as originals are edited.
		/// </summary>
		protected override void SetCollectionViewProperties(GridSetSettings settings, IBindingListCollectionView<AutoReplacementViewModel> collectionView)
		{
			var comparer = ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetStringComparer(settings.Language, true);
			collectionView.CustomSort = new AutoReplacementComparer(comparer, () => HasSingleSelectedItem ? SingleSelectedItem.Original : string.Empty);
			collectionView.AddSortDescription(x => x.Original);
			collectionView.IsLiveSorting = true;
		}

		/// <summary>
		/// Points the replacement editor at the new item and loads its original into the Original
		/// box before the base handling runs; with no selection the original becomes empty.
		/// </summary>
		protected override void OnSingleSelectedItemChanged(AutoReplacementViewModel value)
		{
			TextEditing.SelectedItem = value;

			Original = value != null ? value.Original : string.Empty;

			base.OnSingleSelectedItemChanged(value);
		}

		/// <summary>
		/// Changes are stored before a browser item is acted on; if the user cancels at the
		/// invalid-items prompt, the choice is cancelled too.
		/// </summary>
		internal override async Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
		{
			if (!await StorePhraseLinksInGridSet())
			{
				return BrowserItemChosenResult.Cancel;
			}

			return await base.BrowserItemChosen(result);
		}

		/// <summary>
		/// Returns false only when the user picks Cancel on the invalid-items prompt, which leaves
		/// every item in place. Otherwise invalid items are removed, without asking when
		/// forceRemoveInvalidItems is true. If the list is dirty, the model list is copied into the
		/// grid set, the grid set and editing context are flagged as changed, and IsDirty is
		/// cleared.
		/// </summary>
		private async Task<bool> StorePhraseLinksInGridSet(bool forceRemoveInvalidItems = false)
		{
			List<AutoReplacementViewModel> itemsToRemove = TextItems.Where(x => !x.IsValid).ToList();

			if (itemsToRemove.Count != 0)
			{
				// result is true only for a Cancel answer; with forceRemoveInvalidItems the dialog
				// is never shown.
				bool result = !forceRemoveInvalidItems && await MessageBoxUtility.ShowAsync(
						StringTranslator.T("There are invalid items in the auto replace list. If you click OK, these invalid items will be removed. To fix these items, click Cancel.", "Auto Replace Window"),
						StringTranslator.T("Invalid Items", "Auto Replace Window"),
						PlatformMessageBoxButton.OKCancel,
						PlatformMessageBoxResult.OK) == PlatformMessageBoxResult.Cancel;

				if (result)
				{
					return false;
				}

				foreach (AutoReplacementViewModel item in itemsToRemove)
				{
					TextItems.Remove(item);
				}
			}

			if (IsDirty)
			{
				_editingContext.Grid.GridSet.StorageGridSet.AutoReplacements.AutoReplacements = new List<AutoReplacement>(this.ModelCollection);
				_editingContext.Grid.GridSet.StorageGridSet.AutoReplacements.IsDirty = true;
				_editingContext.HasUnsavedChanges = true;
				IsDirty = false;
			}

			return true;
		}

		private void Validate()
		{
			Validate(SingleSelectedItem, SingleSelectedItem);
		}

		/// <summary>
		/// Resets the item to valid, then runs four checks in order and stops at the first failure:
		/// at least one word, no sentence punctuation, no other item with an equal
		/// OriginalLowerCaseTrimmed, and a non-blank replacement. originalItem is the entry left
		/// out of the duplicate check, so an item is not counted as a duplicate of itself.
		/// </summary>
		internal void Validate(AutoReplacementViewModel item, AutoReplacementViewModel originalItem)
		{
			item.ErrorMessage = string.Empty;
			item.IsValid = true;

			string originalLowerCaseTrimmed = item.OriginalLowerCaseTrimmed;

			if (Phrase.GetWords(item.Original).Count() < 1)
			{
				item.ErrorMessage = StringTranslator.T("You must enter one or more words as the original text.", "Auto Replace Window");
				item.IsValid = false;
				return;
			}

			if (item.Original.Cast<char>().Any(Characters.IsSentencePunctuation))
			{
				item.ErrorMessage = StringTranslator.T("Your original must not contain any sentence separators.", "Auto Replace Window");
				item.IsValid = false;
				return;
			}

			if (TextItems.Any(x => x != originalItem && originalLowerCaseTrimmed.Equals(x.OriginalLowerCaseTrimmed)))
			{
				item.ErrorMessage = StringTranslator.T("You can't have any duplicate original texts.", "Auto Replace Window");
				item.IsValid = false;
				return;
			}

			if (item.Replacement == null || item.Replacement.Text.Trim().Length == 0)
			{
				item.ErrorMessage = StringTranslator.T("You must enter one or more replacement words.", "Auto Replace Window");
				item.IsValid = false;
				return;
			}
		}

		/// <summary>
		/// Only forced-save tabs store on save, removing invalid items without asking and blocking
		/// until done.
		/// </summary>
		public override void OnSave()
		{
			if (IsDirty && _forceSave)
			{
				StorePhraseLinksInGridSet(true).Wait();
			}
		}

		/// <summary>
		/// When the list is dirty, a forced-save tab stores silently; otherwise the user is asked.
		/// Cancel keeps the window open, and Yes stores, which can still be cancelled at the
		/// invalid-items prompt. No falls through to the base close and leaves the stored list
		/// unchanged, because the edits were made on clones.
		/// </summary>
		public override async Task<bool> RequestCloseWindow()
		{
			if (IsDirty)
			{
				if (_forceSave)
				{
					return await StorePhraseLinksInGridSet(true);
				}

				PlatformMessageBoxResult result = await MessageBoxUtility.ShowAsync(
					StringTranslator.T("Do you want to keep your changes to auto replace settings?", "Auto Replace Window"),
					StringTranslator.T("Unsaved Changes", "Auto Replace Window"),
					PlatformMessageBoxButton.YesNoCancel,
					PlatformMessageBoxResult.Yes);

				if (result == PlatformMessageBoxResult.Cancel)
				{
					return false;
				}
				else if (result == PlatformMessageBoxResult.Yes)
				{
					return await StorePhraseLinksInGridSet();
				}
			}

			return await base.RequestCloseWindow();
		}

		/// <summary>
		/// Opens the list in its own window with forceSave false, so closing with changes prompts
		/// the user.
		/// </summary>
		public static SingleTabBrowserWindowViewModel CreateBrowserWindowViewModel(GridEditingContext editingContext)
		{
			return new SingleTabBrowserWindowViewModel(w => new AutoReplaceListTabViewModel(editingContext, w, false), @"\Resources\WindowIcons\settings.png");
		}
	}
}
