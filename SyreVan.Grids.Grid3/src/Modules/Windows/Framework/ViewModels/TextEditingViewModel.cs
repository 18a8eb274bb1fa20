/*
 * Base view model for a text box that mixes words and picture symbols, paired with a
 * picture-suggestions ribbon. Whenever the insertion point moves, it recomputes the selected text
 * and symbols, refreshes the gallery and calls CurrentItemTextChanged for subclasses. Picture
 * changes run as ChangeSymbolEditAction objects through a private editing context that supports
 * previews; while a preview is executing, insertion point updates are skipped. Setting Text
 * replaces the box contents with a clone and flags the change as a selected-item switch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.PictureSuggestions.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Speech.Control.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public abstract class TextEditingViewModel : ViewModelBase
	{
		#region Constants
		public const int ImageSize = 68;
		public const int MaxPictures = 5;
		#endregion

		#region ViewModels
		public PictureSuggestionsViewModel PictureRibbonControlsViewModel { get; private set; }
		public SymbolTextBoxViewModel SymbolTextBoxViewModel { get; private set; }
		#endregion ViewModels

		#region Fields
		/// <summary>
		/// Private context for picture previews and changes, separate from the grid context passed
		/// to the constructor.
		/// </summary>
		private readonly GridEditingContext _localEditingContext;
		/// <summary>
		/// True only while the Text setter replaces content, so CurrentItemTextChanged can tell a
		/// new item from user edits.
		/// </summary>
		private bool _isChangingSelectedItem;
		private string _selectedText;
		private EditActionCommand<ISymbol> _changePictureCommand;
		#endregion

		#region Properties
		public bool ShowGrammarButton { get; }
		public bool ShowSymbols { get; }
		public virtual bool ShowSymbolGallery => ShowSymbols;
		public bool AcceptsCtrlReturn { get; protected set; }
		public string Language { get; }
		#endregion

		#region Constructor
		public TextEditingViewModel(GridEditingContext gridEditingContext, BrowserWindowViewModelBase parent, bool showSymbols)
		{
			_localEditingContext = AddDisposable(new GridEditingContext(false));
			ShowSymbols = showSymbols;

			// Follows the grid settings' ShowSymbols, not the showSymbols argument.
			ShowGrammarButton = gridEditingContext.Settings.ShowSymbols;

			SymbolTextBoxViewModel = AddDisposable(TextUtility.CreateBoxViewModel(new Document(true), gridEditingContext.TextProcessor, showSymbols: ShowSymbols));

			Language = gridEditingContext.Settings.Language;

			// ChangePictureCommand is passed for two parameters; the symbol delegate yields the
			// first selected symbol, or null.
			PictureRibbonControlsViewModel = AddDisposable(new PictureSuggestionsViewModel(gridEditingContext, false, ChangePictureCommand, ChangePictureCommand,
					() => GetSelectedSymbols().Select(s => s.Symbol).FirstOrDefault(),
					() => Colors.Black,
					parent, ImageSize, MaxPictures));

			AddDisposableEventHandler<EventHandler>(handler => SymbolTextBoxViewModel.Controller.InsertionPointChanged += handler,
				handler => SymbolTextBoxViewModel.Controller.InsertionPointChanged -= handler, OnInsertionPointChanged);
		}
		#endregion Constructor

		#region Public Methods

		public void FocusSymbolTextBox()
		{
			if (FocusSymbolTextBoxFunction != null)
				FocusSymbolTextBoxFunction();
		}
		#endregion Public Methods

		#region Protected Methods
		protected virtual string GetSelectedText()
		{
			// Falls back to the word at the insertion point when nothing is selected.
			return SymbolTextBoxViewModel.Controller.Context.SelectedText ?? SymbolTextBoxViewModel.Controller.Context.CurrentWord;
		}
		#endregion Protected Methods

		#region Private Methods
		private void OnInsertionPointChanged(object sender, EventArgs args)
		{
			// Defer notifications until preview execution ending
			if (_localEditingContext.IsExecutingPreview)
				return;

			// Set first, because GetSelectedSymbols pairs the insertion-point symbol with
			// SelectedText.
			SelectedText = GetSelectedText();

			// Get the selected symbols
			IEnumerable<TextAndSymbol> symbols = GetSelectedSymbols();

			PictureRibbonControlsViewModel.UpdateGallery(SelectedText, symbols);
			CurrentItemTextChanged(_isChangingSelectedItem);
		}

		/// <summary>
		/// Symbols of the selected runs, skipping runs without one, plus the insertion-point symbol
		/// if present; no de-duplication is done.
		/// </summary>
		private IEnumerable<TextAndSymbol> GetSelectedSymbols()
		{
			List<TextAndSymbol> symbols = SymbolTextBoxViewModel.Controller.SelectedSymbolRuns.Where(s => s.Symbol != null).Select(s => new TextAndSymbol(s.Text, s.Symbol)).ToList();

			ISymbol symbol = SymbolTextBoxViewModel.Controller.Context.CurrentSymbolRun.Symbol;

			if (symbol != null)
				symbols.Add(new TextAndSymbol(SelectedText, symbol));

			return symbols;
		}

		protected virtual void CurrentItemTextChanged(bool isChangingSelectedItem)
		{ }
		#endregion Private Methods

		#region Public Properties
		public TextBase Text
		{
			get => SymbolTextBoxViewModel.Document;
			set
			{
				// Cancels any pending picture preview before the content is cleared; a clone of
				// value is inserted, and null leaves the box empty.
				ChangePictureCommand.CancelPreview();
				_isChangingSelectedItem = true;
				try
				{
					SymbolTextBoxViewModel.Controller.Clear();
					if (value != null)
						SymbolTextBoxViewModel.Controller.Insert(value.Clone(), true);
				}
				finally
				{
					_isChangingSelectedItem = false;
				}
				NotifyOfPropertyChange(nameof(Text));
			}
		}

		public string SelectedText
		{
			get => _selectedText;
			set
			{
				_selectedText = value;
				NotifyOfPropertyChange(nameof(SelectedText));
			}
		}

		[DependsOn(nameof(Text), nameof(SelectedText))]
		public ISymbol BestCellPicture
		{
			get
			{
				return Text.GetBestSymbol(SymbolTextBoxViewModel.TextProcessor.Predictor);
			}
		}

		[DependsOn(nameof(Text), nameof(SelectedText))]
		public IEnumerable<ISymbol> CellPictures
		{
			get
			{
				List<ISymbol> returned = new List<ISymbol>();
				// Yields each symbol once in document order, comparing with ContentEquals against
				// those already yielded; each enumeration re-reads Text.
				foreach (ISymbol s in Text.GetChildren<SymbolRun>().Select(s => s.Symbol).Where(s => s != null && !returned.Any(r => r.ContentEquals(s))))
				{
					returned.Add(s);
					yield return s;
				}
			}
		}

		[DependsOn(nameof(SelectedText))]
		public virtual bool CanChangePicture
		{
			get
			{
				// Disabled if nothing clicked
				var context = SymbolTextBoxViewModel.Controller.Context;
				// A non-empty current word, or a selection with non-whitespace text, enables
				// picture changes.
				var canChangePictureFromWord = context != null && context.CurrentWord != null && context.CurrentWord != string.Empty;
				var canChangePictureFromSelection = SymbolTextBoxViewModel.Controller.HasSelection && context.SelectedText.Trim() != string.Empty;

				return canChangePictureFromWord || canChangePictureFromSelection;
			}
		}

		[DependsOn(nameof(SelectedText))]
		public string PictureText
		{
			get
			{
				// Checked in order: empty text, then no usable word, then the selected text, e.g.
				// Picture for "cat".
				if (Text.Text.Length == 0)
					return StringTranslator.T("Start typing to see picture suggestions", "Grid Editor");

				if (!CanChangePicture)
					return StringTranslator.T("Picture for (no word selected)", "Grid Editor");

				return string.Format(StringTranslator.T("Picture for \"{0}\"", "Grid Editor"), SelectedText);
			}
		}

		/// <summary>
		/// Created on first use; each execution builds a new edit action for the chosen symbol.
		/// </summary>
		public EditActionCommand<ISymbol> ChangePictureCommand => _changePictureCommand ?? (_changePictureCommand = new EditActionCommand<ISymbol>(_localEditingContext, s => CreateChangeSymbolEditAction(_localEditingContext, s)));

		protected virtual EditAction<IGridViewModel> CreateChangeSymbolEditAction(GridEditingContext context, ISymbol symbol)
		{
			// With symbols hidden, the command runs GridEditAction.None.
			return ShowSymbols ? new ChangeSymbolEditAction(SymbolTextBoxViewModel.Controller, context: context, item: null, symbol: symbol) : GridEditAction.None;
		}

		public virtual string ExtraButtonImageSource => null;
		public virtual string ExtraButtonText => string.Empty;
		public virtual ICommand ExtraButtonCommand => null;
		[DependsOn(nameof(ExtraButtonCommand))]
		public bool ShowExtraButton => ExtraButtonCommand != null;

		public Action FocusSymbolTextBoxFunction { get; set; }
		#endregion Public Properties
	}
}
