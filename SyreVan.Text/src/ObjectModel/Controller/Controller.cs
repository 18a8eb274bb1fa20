/*
 * Edits a rich-text document owned by a parent view model. It tracks a caret and an optional
 * selection anchor, inserts and deletes through DocumentController, and keeps bold, italic,
 * underline and alignment in step with the text at the caret or selection. After edits it calls
 * the parent's text processor to symbolise words and to run word completion. Mutating methods open
 * a BeginInsertionPointChange scope, which raises InsertionPointChanging and holds a suppression
 * token; InsertionPointChanged calls made inside the scope go to the suppressor, and
 * OnSuppressionEnded raises the event once the suppressor signals the end. A cached TextContext is
 * dropped on every caret, anchor or text change and rebuilt lazily. Undo pushes cloned snapshots
 * onto a bounded stack and restores them on request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel.Controller.EventSuppression;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Symboliser;
using static SyreVan.Text.ObjectModel.Controller.EventSuppression.EventSuppressor;
using TextContext = SyreVan.Text.TextProcessing.TextContext;

namespace SyreVan.Text.ObjectModel.Controller
{
	/// <summary>
	/// The document comes from the parent, while caret, selection, current formatting and undo
	/// history live here, so the parent and this controller must agree on which document is
	/// current.
	/// </summary>
	public class Controller : DisposableBase
	{
		/// <summary>
		/// Snapshot used by the undo stack: document content plus caret, anchor, attachment and
		/// formatting flags, tagged with an Id that callers use to match undo entries.
		/// </summary>
		internal class SymbolTextBoxState
		{
			private readonly TextBase _documentClone;
			private readonly int? _insertionPoint;
			private readonly int? _selectionAnchor;
			private readonly GetInsertionPointRequest _insertionPointRequest;
			private readonly bool _isBold;
			private readonly bool _isItalic;
			private readonly bool _isUnderline;
			private readonly TextAlignment? _textAlignment;

			public readonly string Id;

			public SymbolTextBoxState(string id, Document document, int? insertionPoint, int? selectionAnchor,
				GetInsertionPointRequest insertionPointRequest, bool isBold, bool isItalic, bool isUnderline,
				TextAlignment? textAlignment)
			{
				Id = id;
				// Apply and Equals work only on this cloned copy, never on the live document that
				// the controller keeps editing.
				_documentClone = document.Clone();
				// A null caret is stored as 0, so Apply can read _insertionPoint.Value without a
				// null check.
				_insertionPoint = insertionPoint ?? 0;
				_selectionAnchor = selectionAnchor;
				_insertionPointRequest = insertionPointRequest;
				_isBold = isBold;
				_isItalic = isItalic;
				_isUnderline = isUnderline;
				_textAlignment = textAlignment;
			}

			public void Apply(Controller controller)
			{
				// One change scope covers the clear, the reinsertion and the caret moves, so
				// listeners see a single Changing call and deferred Changed notifications.
				using (controller.BeginInsertionPointChange())
				{
					controller.Clear();
					// The document is cleared first, leaving the caret at 0, so the clone's
					// content is inserted from the start of an empty document.
					controller.Insert(_documentClone);

					// With an anchor, SetSelectionAnchor restores both ends and the saved
					// attachment; without one, the InsertionPoint setter falls back to the
					// Nonseparator attachment.
					if (_selectionAnchor != null)
						controller.SetSelectionAnchor(_insertionPoint.Value, _insertionPointRequest,
							_selectionAnchor);
					else
						controller.InsertionPoint = _insertionPoint.Value;

					// The flags are restored after the caret, because placing the caret copies the
					// formatting of the text there into TextStyle. With a selection, each setter
					// also rewrites the selected runs.
					controller.IsBold = _isBold;
					controller.IsItalic = _isItalic;
					controller.IsUnderline = _isUnderline;

					// A null alignment is skipped because the TextAlignment setter throws on null
					// outside a formatting refresh.
					if (_textAlignment != null)
						controller.TextAlignment = _textAlignment.Value;
				}
			}

			/// <summary>
			/// Compares content, anchor, attachment and formatting but not the caret position or
			/// Id, so two snapshots that differ only in caret position count as equal and
			/// PushUndoStateInternal will not stack both.
			/// </summary>
			public bool Equals(SymbolTextBoxState other)
			{
				if (_documentClone.ContentEquals(other._documentClone))
				{
					if (_selectionAnchor == other._selectionAnchor
					    && _insertionPointRequest == other._insertionPointRequest
					    && _isBold == other._isBold
					    && _isItalic == other._isItalic
					    && _isUnderline == other._isUnderline
					    && _textAlignment == other._textAlignment)
					{
						return true;
					}
				}

				return false;
			}
		}

		public event EventHandler InsertionPointChanging;
		public event EventHandler InsertionPointChanged;
		/// <summary>
		/// Raised with DEL for forward deletes, backspace for backward deletes and the typed
		/// character for insertions, along with the text the insertion produced.
		/// </summary>
		public event EventHandler<CharacterEventArgs> CharacterTyped;
		/// <summary>
		/// Raised only when a caller invokes RaiseBeforeCommandExecuted; the controller never
		/// raises it on its own.
		/// </summary>
		public event EventHandler OnBeforeCommandExecuted;

		private readonly EventSuppressor _suppressInsertionPointChanged;

		/// <summary>
		/// Read through the parent on every access, so a document swap is seen at once;
		/// OnDocumentChanged then resets the caret.
		/// </summary>
		private Document Document => _parent.Document;

		/// <summary>
		/// Lazily built context for the caret; null means stale. Every change to caret, anchor or
		/// text must clear it via InvalidateContext.
		/// </summary>
		private TextContext _context;
		/// <summary>
		/// Null means no selection. A value equal to the caret is an empty selection, which
		/// HasSelection treats as none.
		/// </summary>
		private int? _selectionAnchor;
		private int _insertionPoint;
		/// <summary>
		/// True while SetInsertionPoint mirrors caret or selection formatting into TextStyle and
		/// TextAlignment. It stops TextStylePropertyChanged from writing back into the document and
		/// lets TextAlignment accept null.
		/// </summary>
		private bool _updatingFormatting;
		private TextAlignment? _textAlignment;
		private readonly SymbolTextBoxViewModel _parent;
		/// <summary>
		/// Style applied to newly inserted text, and refreshed from the text at the caret or the
		/// merged style of the selection whenever the caret moves.
		/// </summary>
		private readonly TextStyle _textStyle;

		public TextStyle TextStyle => _textStyle;

		/// <summary>
		/// Holds at most UndoStackMaxSize snapshots, the capacity passed to MaxStack.
		/// </summary>
		private readonly MaxStack<SymbolTextBoxState> _undoStack = new MaxStack<SymbolTextBoxState>(UndoStackMaxSize);

		public const int UndoStackMaxSize = 20;

		public Controller(SymbolTextBoxViewModel parent)
		{
			_parent = parent;
			// Each subscription is handed to the base class as an add/remove pair together with
			// its handler.
			AddDisposableEventHandler(e => _parent.DocumentChanged += e, e => _parent.DocumentChanged -= e, OnDocumentChanged);

			_textStyle = new TextStyle();
			AddDisposableEventHandler<PropertyChangedEventHandler>(e => _textStyle.PropertyChanged += e,
				e => _textStyle.PropertyChanged -= e, TextStylePropertyChanged);

			_suppressInsertionPointChanged = new EventSuppressor();
			AddDisposableEventHandler(e => _suppressInsertionPointChanged.SuppressionEnded += e,
				e => _suppressInsertionPointChanged.SuppressionEnded -= e, OnSuppressionEnded);
		}

		private void OnDocumentChanged(object sender, EventArgs args)
		{
			_selectionAnchor = null;
			// After a document swap the anchor is cleared directly, without raising, and the caret
			// moves to the end of the new text without raising InsertionPointChanged.
			SetInsertionPoint(Document.Text.Length, GetInsertionPointRequest.Nonseparator, false);
		}

		private void TextStylePropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Style changes with no selection only affect future typing. The _updatingFormatting
			// check stops the controller's own mirroring in SetInsertionPoint from looping back
			// into the document.
			if (!HasSelection || _updatingFormatting)
				return;

			// splitAtEnds is true, so runs that cross the selection edges are split and only the
			// selected part gets the one changed property.
			foreach (var textStyle in GetSelectionTextStyles(true))
				(TextStyle).CopyTo(textStyle, args.PropertyName);

			// Re-reads the now-changed runs so TextStyle and TextAlignment show the merged
			// formatting of the selection.
			SetInsertionPoint(InsertionPoint, GetInsertionPointRequest.Nonseparator, false);
		}

		private void OnSuppressionEnded(object sender, EventArgs args)
		{
			RaiseInsertionPointChanged();
		}

		/// <summary>
		/// Which side of an ambiguous position the caret attaches to. It is kept with each caret
		/// move and fed to the parent's line-based movement.
		/// </summary>
		internal GetInsertionPointRequest InsertionPointAttachment { get; set; }

		public int InsertionPoint
		{
			get { return _insertionPoint; }
			// Goes through the public overload, which does nothing when both value and attachment
			// are unchanged.
			set { SetInsertionPoint(value, GetInsertionPointRequest.Nonseparator); }
		}

		public int? SelectionAnchor
		{
			get { return _selectionAnchor; }
			private set
			{
				if (value == _selectionAnchor)
					return;

				// The anchor may be anywhere from 0 to the text length inclusive, matching the
				// caret range.
				if (value != null && (value < 0 || value > Document.Text.Length))
					throw new ArgumentOutOfRangeException();

				_selectionAnchor = value;
				// The context is built with the anchor, so it must be rebuilt after the anchor
				// changes.
				InvalidateContext();
				RaiseInsertionPointChanged();
			}
		}

		public void SetSelectionAnchor(int insertionPoint, GetInsertionPointRequest attachment)
		{
			// Places the anchor on the new caret, giving an empty selection that later selection
			// moves extend.
			SetSelectionAnchor(insertionPoint, attachment, insertionPoint);
		}

		public void SetSelectionAnchor(int insertionPoint, GetInsertionPointRequest attachment, int? selectionAnchor)
		{
			using (BeginInsertionPointChange())
			{
				// The anchor is cleared before the caret moves, so the formatting refresh in
				// SetInsertionPoint reads the text at the caret rather than the old selection. The
				// new anchor is applied afterwards.
				SelectionAnchor = null;
				SetInsertionPoint(insertionPoint, attachment);
				SelectionAnchor = selectionAnchor;
			}
		}

		public void ClearSelectionAnchor()
		{
			using (BeginInsertionPointChange())
			{
				SelectionAnchor = null;
				RaiseInsertionPointChanged();
			}
		}

		public void ClearSelectionAnchorIfEmpty()
		{
			// Collapses an empty selection so that later checks on SelectionAnchor != null mean a
			// real range.
			if (SelectionAnchor != null && SelectionAnchor.Value == InsertionPoint)
				SelectionAnchor = null;
		}

		public bool IsSelected(int insertionPoint)
		{
			if (!HasSelection)
				return false;
			// Both ends are inclusive. For example, with caret 5 and anchor 2, positions 2 through
			// 5 return true.
			return insertionPoint >= Math.Min(InsertionPoint, SelectionAnchor ?? InsertionPoint)
				&& insertionPoint <= Math.Max(InsertionPoint, SelectionAnchor ?? InsertionPoint);
		}

		public bool HasSelection => SelectionAnchor.HasValue && SelectionAnchor.Value != InsertionPoint;

		public void Highlight(int? position, int? end = null)
		{
			_parent.Highlight(position, end);
		}

		/// <summary>
		/// Replaces any non-empty selection, then inserts. A TextBase goes in whole; anything else
		/// is turned into a string and inserted one character at a time. Returns the text the
		/// insertions produced after any word-completion replacements.
		/// </summary>
		public string Insert(object obj, bool verbatim = false )
		{
			using (BeginInsertionPointChange())
			{
				ClearSelectionAnchorIfEmpty();
				if (SelectionAnchor != null)
					DeleteSelection();

				if (obj is TextBase textBase)
				{
                    return InsertInternal(textBase, verbatim, canRaiseCharacterEvent: true);
				}
				else
				{
					// Dropping carriage returns makes a CRLF pair insert as a single newline
					// character.
					var stringValue = obj.ToString().Replace("\r", string.Empty);
                    // Character events fire only for input that is at most one character after
                    // trimming. A typed "a" or " a" qualifies; a pasted "abc" does not.
                    bool canRaiseCharacterEvent = stringValue.Trim().Length <= 1;

                    var builder = new StringBuilder();
					foreach (var c in stringValue)
					{
						// Separator characters get their own SeparatorText node and all other
						// characters become UnambiguousText, so each goes through the
						// single-character path of InsertInternal.
						TextBase text = SeparatorText.IsSeparator(c) ? new SeparatorText(c) : new UnambiguousText(c.ToString());
                        builder.Append(InsertInternal(text, verbatim, canRaiseCharacterEvent));
                    }

					return builder.ToString();
				}
			}
		}

		/// <summary>
		/// Returns the text that CheckIfWordCompleted collects, which can differ from the input
		/// when the text processor replaces a word. Empty input returns an empty string and raises
		/// nothing.
		/// </summary>
		private string InsertInternal( TextBase textBase, bool verbatim, bool canRaiseCharacterEvent )
		{
            string text = string.Empty;
			int length = textBase.Text.Length;
			if (length == 0)
				return text;

			using (BeginInsertionPointChange())
			{
				// A single character at Word level or below is reparsed from its character and
				// inserted with the current style, so any structure the TextBase carried is not
				// kept. Longer or higher-level text is inserted as is.
				if (length == 1 && textBase.TextBaseLevel <= TextBaseLevel.Word)
				{
					var c = textBase.Text[0];
                    // The word is captured before the insert, so a change in the current word can
                    // be detected afterwards.
                    string originalWord = Context.CurrentWord;
					// InsertRange returns how many positions it inserted, and the caret advances
					// by that count.
					InsertionPoint += DocumentController.InsertRange(Document, InsertionPoint, Text.Parse(c.ToString()),
						TextStyle, TextAlignment ?? ObjectModel.TextAlignment.Left);

                    // Symbolisation runs only when a picture search service exists and the
                    // processor options enable it.
                    if (_parent.TextProcessor?.PictureSearchService != null && _parent.TextProcessor.TextProcessorOptions.Symbolise)
                    {
                        string currentWord = Context.PunctuationContext.CurrentWord;
                        // When the typed character changed the word at the caret, the runs are
                        // symbolised backwards from the caret. Missing symbols are cleared unless
                        // the insert is verbatim.
                        if (originalWord != currentWord)
                            DocumentSymboliser.Symbolise(GetSymbolRun(), Direction.Backwards, _parent.TextProcessor, clearMissingSymbols: !verbatim);
                        // A typed separator closes the word before it, so the run just before the
                        // new character is checked and symbolised on its own.
                        if(SeparatorText.IsSeparator(c))
                        {
                            var context = new TextProcessing.TextContext( Document, InsertionPoint - 1, null);
                            if( context.PunctuationContext.CurrentWord != originalWord )
                                DocumentSymboliser.Symbolise( new List<SymbolRun> { GetSymbolRun( InsertionPoint - 1 ) }, _parent.TextProcessor, true);
                        }
                    }

                    // Rewinds the caret over the inserted characters, runs word completion over
                    // them, and advances the caret again, collecting the resulting text.
                    CheckIfWordCompleted(1, verbatim, ref text);
                    if( canRaiseCharacterEvent )
					    RaiseCharacterEvent(c, CharacterEventType.CharacterInserted, text);
					RaiseInsertionPointChanged();
				}
				else if (DocumentController.Insert(Document, InsertionPoint, textBase, TextStyle,
					TextAlignment ?? ObjectModel.TextAlignment.Left) != 0)
				{
					InsertionPoint += length;
					CheckIfWordCompleted( length, verbatim, ref text );
					RaiseInsertionPointChanged();
				}
			}

			return text;
		}

		public void ReplacePreviousSymbol(ISymbol symbol)
		{
			// Changes only the symbol of the last run before the caret; does nothing when there is
			// none.
			var run = Context.PreviousSymbolRuns.LastOrDefault();
			if(run != null)
				run.Symbol = symbol;
		}

		/// <summary>
		/// A clipboard document takes priority. A plain string is tried only when no document is
		/// available at all; a document with empty text yields null without trying the string.
		/// </summary>
		public static object PastePreview(TextStyle textStyle, TextAlignment textAlignment)
		{
			var clipboardService = ServiceContainer.GlobalInstance.GetService<IClipboardService>();
			//Try to paste a document first.
			var document = clipboardService.GetClipboard<Document>();
			if (document != null)
			{
				if (!String.IsNullOrEmpty(document.Text))
				{
					//Now we set the text style and paragraph alignment so they conform to the current textbox style
					document.SetTextStyle(textStyle, true);
					document.SetParagraphAlignment(textAlignment, true);
					return document;
				}
			}
			else
			{
				//We failed to paste a document, so now try to paste a set of symbols as a string.
				var list = clipboardService.GetClipboard<string>();
				if (!String.IsNullOrEmpty(list))
					return list;
			}
			return null;
		}

		public object PastePreview()
		{
			return PastePreview(this.TextStyle, this.TextAlignment ?? ObjectModel.TextAlignment.Left);
		}

		public void Paste()
		{
			// Insert replaces any selection, so pasting over a selection overwrites it.
			var pasteContent = this.PastePreview();
			if (pasteContent != null)
				Insert(pasteContent);
		}

		public void Copy()
		{
			// With no selection the whole live document is placed on the clipboard.
			Document document = Document;
			if (HasSelection)
			{
				// Works on a clone so the split at the selection edges (splitAtEnds true) does not
				// change the live document. The same positions apply because the clone has
				// identical text.
				document = (Document) Document.Clone();
				var paragraphs =
					TextBaseSplitter.GetSelectionTextBases<Paragraph>(TextBaseLevel.Paragraph, true, document, InsertionPoint, SelectionAnchor)
						.ToArray();
				for (int i = 0; i < document.Children.Count; i++)
				{
					// Removes each top-level child that is not a selected paragraph; i-- keeps the
					// index correct after RemoveAt shifts later children down.
					if (!paragraphs.Contains(document.Children[i]))
						document.Children.RemoveAt(i--);
				}
			}

			ServiceContainer.GlobalInstance.GetService<IClipboardService>().SetClipboard(document);
		}

		public void Cut()
		{
			Copy();
			// Without a selection Copy put the whole document on the clipboard, so Cut clears all
			// of it.
			if (HasSelection)
				DeleteSelection();
			else
				Clear();
		}

		/// <summary>
		/// Assigns a symbol to the selection, or to the run at the caret, and returns a closure
		/// that restores the replaced runs and the original caret and anchor.
		/// </summary>
		public Action SetSymbol(ISymbol symbol)
		{
			using (BeginInsertionPointChange())
			{
				int undoSelectionAnchor;
				int undoInsertionPoint;

				var selectionAnchor = SelectionAnchor;
				var insertionPoint = InsertionPoint;

				// Non-alphanumeric characters are trimmed off the selection ends first. With no
				// selection, a run containing a space is narrowed to the word at the caret by
				// selecting it.
				TrimSelection(MoveInsertionPointUnit.Word);
				if(!HasSelection && GetSymbolRun().Text.Contains(" "))
					SelectUnit(MoveInsertionPointUnit.Word, false);

				List<SymbolRun> undoSymbolRuns;
				// With a selection, or when clearing with a null symbol, the range is first
				// rebuilt as plain runs. The selected runs are then merged into one run that takes
				// the symbol.
				if (HasSelection || symbol == null)
				{
					undoSymbolRuns = SplitSelectedSymbolRuns(out undoSelectionAnchor, out undoInsertionPoint);

					if (symbol != null)
					{
						//Merge/set the symbol for all selected symbol runs.
						var run = DocumentController.MergeSymbolRuns(GetSelectionTextBases<SymbolRun>(TextBaseLevel.SymbolRun, true).ToList());
						if (run != null)
							run.Symbol = symbol;
					}
				}
				else
				{
					//No selection.
					var run = GetSymbolRun();
					// With no selection the undo range is exactly the caret's run, and its clone
					// is what undo reinserts.
					undoInsertionPoint = TreeHelper.GetPosition(Document, run);
					undoSelectionAnchor = undoInsertionPoint + run.Text.Length;
					undoSymbolRuns = new List<SymbolRun> { (SymbolRun)run.Clone() };
					run.Symbol = symbol;
				}

				// Restores the caller's caret and anchor. The positions are still valid because
				// the range was deleted and reinserted with the same text.
				SelectionAnchor = selectionAnchor;
				SetInsertionPoint(insertionPoint, GetInsertionPointRequest.Nonseparator, true);

				//Return undo method.
				return () =>
				{
					// Undo selects the recorded range; each Insert then replaces the selection
					// with a saved run clone, verbatim so word completion does not run.
					using (BeginInsertionPointChange())
					{
						SelectionAnchor = undoSelectionAnchor;
						InsertionPoint = undoInsertionPoint;
						foreach (var run in undoSymbolRuns)
							Insert(run, true);
						SelectionAnchor = selectionAnchor;
						SetInsertionPoint(insertionPoint, GetInsertionPointRequest.Nonseparator, true);
					}
				};
			}
		}

		/// <summary>
		/// Shrinks a selection inward past break characters at both ends while keeping its
		/// direction. For example, " cat," spanning 0 to 5 under Word becomes 1 to 4. A selection
		/// made only of breaks collapses and is cleared.
		/// </summary>
		private void TrimSelection(MoveInsertionPointUnit unit)
		{
			ClearSelectionAnchorIfEmpty();
			if(!HasSelection)
				return;

			var selectionAnchorIsEnd = InsertionPoint < SelectionAnchor.Value;
			int start = selectionAnchorIsEnd ? InsertionPoint : SelectionAnchor.Value;
			int end = selectionAnchorIsEnd ? SelectionAnchor.Value : InsertionPoint;

			Func<char, bool> isBreak;
			switch (unit)
			{
				case MoveInsertionPointUnit.Word:
					isBreak = c => !Characters.IsAlphanumeric(c);
					break;
				case MoveInsertionPointUnit.Paragraph:
					isBreak = Characters.IsNewline;
					break;
				default:
					// Only Word and Paragraph units are supported here.
					throw new NotImplementedException();
			}

			while (start < end && isBreak(Document.Text[start]))
				start++;

			while (end > start && isBreak(Document.Text[end - 1]))
				end--;

			SelectionAnchor = selectionAnchorIsEnd ? end : start;
			InsertionPoint = selectionAnchorIsEnd ? start : end;
			ClearSelectionAnchorIfEmpty();
		}

		/// <summary>
		/// Grows the caret, or the existing selection when extending, outward to the nearest
		/// breaks. For example, in "hello world" with the caret at 2, start goes to 0 and end to 5,
		/// giving caret 5 and anchor 0. No anchor is set if no unit surrounds the caret.
		/// </summary>
		public void SelectUnit(MoveInsertionPointUnit unit, bool extendSelection)
		{
			using (BeginInsertionPointChange())
			{
				var originalAnchor = extendSelection ? SelectionAnchor ?? InsertionPoint : InsertionPoint;
				var selectionAnchorIsEnd = InsertionPoint < originalAnchor;
				int start = selectionAnchorIsEnd ? InsertionPoint : originalAnchor;
				int end = selectionAnchorIsEnd ? originalAnchor : InsertionPoint;

				Func<char, bool> isBreak;
				switch (unit)
				{
					case MoveInsertionPointUnit.Word:
						isBreak = c => !Characters.IsAlphanumeric(c);
						break;
					case MoveInsertionPointUnit.Paragraph:
						isBreak = Characters.IsNewline;
						break;
					default:
						throw new NotImplementedException();
				}

				while (start > 0 && !isBreak(Document.Text[start - 1]))
					start--;

				while (end < Document.Text.Length && !isBreak(Document.Text[end]))
					end++;

				// The attachment passed is the enum's zero value. The caret lands on the far end
				// in the original direction, and the anchor on the other end.
				SetSelectionAnchor(selectionAnchorIsEnd ? start : end, 0, start == end ? (int?)null : selectionAnchorIsEnd ? end : start);
			}
		}

		/// <summary>
		/// Clones every symbol run that overlaps the target range, then deletes the range and
		/// reinserts its text freshly parsed with the current style and alignment. Returns the
		/// clones, with their start and end positions, so undo can put them back.
		/// </summary>
		private List<SymbolRun> SplitSelectedSymbolRuns(out int start, out int end)
		{
			//Get the range we wish to move.
			int rangeStart, rangeEnd;
			if (HasSelection)
			{
				rangeStart = Math.Min(InsertionPoint, SelectionAnchor ?? InsertionPoint);
				rangeEnd = Math.Max(InsertionPoint, SelectionAnchor ?? InsertionPoint);
			}
			else
			{
				// CurrentWordInsertionPoint is the caret's offset within the word. For example,
				// caret 7, offset 2 and word "cats" give the range 5 to 9.
				rangeStart = InsertionPoint - Context.CurrentWordInsertionPoint;
				rangeEnd = rangeStart + Context.CurrentWord.Length;
			}
			var firstRun = GetSymbolRun();
			int firstRunStart = TreeHelper.GetPosition(Document, firstRun);
			// The range is widened to cover the whole run at the caret, so that run is never cut
			// in half.
			if (firstRunStart < rangeStart)
				rangeStart = firstRunStart;
			if (firstRunStart + firstRun.Text.Length > rangeEnd)
				rangeEnd = firstRunStart + firstRun.Text.Length;
			int rangeLength = rangeEnd - rangeStart;

			var rangeText = Text.Parse(Document.Text.Substring(rangeStart, rangeLength));

			var simpleList = new List<SymbolRun>();

			int i;
			SymbolRun run;

			//Bit clunky, but avoids a potential error if no text range (user tried to set symbols when there is no text).
			i = rangeStart;
			// The first lookup may find a run that begins before rangeStart, so start is taken
			// from that run's own position.
			run = Document.GetChildAtIndex(i, GetInsertionPointRequest.ItemAfter, out _).GetAncestor<SymbolRun>();
			simpleList.Add((SymbolRun)run.Clone());
			start = TreeHelper.GetPosition(Document, run);
			i = start + run.Text.Length;
			
			// Walks forward one whole run at a time, so end can go past rangeEnd when the last run
			// extends beyond it.
			while (i < rangeEnd)
			{
				run = Document.GetChildAtIndex(i, GetInsertionPointRequest.ItemAfter, out _).GetAncestor<SymbolRun>();
				simpleList.Add((SymbolRun)run.Clone());
				i += run.Text.Length;
			}
			end = start + simpleList.Sum(r => r.Text.Length);

			//Delete the range and replace it with the range split by symbol
			DocumentController.Delete(Document, rangeStart, rangeLength);
			DocumentController.InsertRange(Document, rangeStart, rangeText, TextStyle, TextAlignment ?? ObjectModel.TextAlignment.Left);

			return simpleList;
		}

		/// <summary>
		/// Write-only. Applies the tone to every LibrarySymbol among the selected runs, without
		/// splitting runs at the selection edges.
		/// </summary>
		public SkinTone CurrentSkinTone
		{
			set
			{
				foreach (var run in this.SelectedSymbolRuns.Select(r => r.Symbol).OfType<LibrarySymbol>() )
				{
					run.SkinTone = value;
				}
            }
		}

		public IEnumerable<SymbolRun> SelectedSymbolRuns
		{
			get
			{
				// splitAtEnds is false, so reading this property never changes the document
				// structure.
				return this.GetSelectionTextBases<SymbolRun>(TextBaseLevel.SymbolRun, false);
			}
		}

		public TextContext Context
		{
			get
			{
				// Built on first use after an invalidation. When no symbol run is found at the
				// caret, the context wraps an empty TextBase instead.
				if (_context == null && Document != null)
				{
					_context = GetSymbolRun() == null
						? new TextContext(DocumentController.CreateTextBase(string.Empty), null, null)
						: new TextContext(Document, InsertionPoint, SelectionAnchor);
				}

				return _context;
			}
		}

		private void InvalidateContext()
		{
			_context = null;
		}

		private SymbolRun GetSymbolRun()
		{
			return GetSymbolRun(InsertionPoint);
		}

		private SymbolRun GetSymbolRun(int insertionPoint)
		{
			return Document.GetChildAtIndex(insertionPoint, GetInsertionPointRequest.Nonseparator).GetAncestor<SymbolRun>();
		}

		/// <summary>
		/// Deletes a range, symbolises again if the punctuation word at the caret changed, and
		/// reports the deletion as a DEL or backspace character event.
		/// </summary>
		private void DeleteWithCharacterEvents(Document document, int position, int length, Direction direction)
		{
            string originalPunctuationContext = Context.PunctuationContext.CurrentWord;
			char c = direction == Direction.Forwards ? '\u007F' : '\b';
			// The caret moves to the start of the range first, so it remains a valid position once
			// the text shrinks.
			InsertionPoint = position;
			var removedSymbols = DocumentController.Delete(Document, InsertionPoint, length);
			if (direction == Direction.Backwards)
				_parent.UpdateCursor();
			string currentPunctuationContext = Context.PunctuationContext.CurrentWord;
            if(_parent.TextProcessor?.PictureSearchService != null &&
                _parent.TextProcessor.TextProcessorOptions.Symbolise &&
                originalPunctuationContext != currentPunctuationContext)
            {
                // Symbolises again only when something other than a separator was removed, and
                // only if the new word is not blank or the run at the caret is blank.
                if(removedSymbols.Any(x => !(x is SeparatorText) ))
                {
                    var run = GetSymbolRun();
                    if(!String.IsNullOrWhiteSpace(currentPunctuationContext) || String.IsNullOrWhiteSpace(run.Text))
                        DocumentSymboliser.Symbolise(run, Direction.Backwards, _parent.TextProcessor, true);
                }
            }

            // Symbolisation may change the document after the context was built, so it is dropped
            // again.
            InvalidateContext();

            RaiseCharacterEvent(c, CharacterEventType.CharacterDeleted);
		}

		/// <summary>
		/// Requires no anchor and does nothing at the document edge. Backwards deletes the length
		/// characters before the caret; for example, caret 10 and length 3 remove 7 to 10 and leave
		/// the caret at 7.
		/// </summary>
		internal void Delete(int length, Direction direction)
		{
			using (BeginInsertionPointChange())
			{
				if (SelectionAnchor != null)
					throw new InvalidOperationException(
						"Cannot delete when there is a selection.  Delete the selection first.");

				switch (direction)
				{
					case Direction.Forwards:
						if (InsertionPoint == Document.Text.Length)
							return;
						DeleteWithCharacterEvents(Document, InsertionPoint, length, direction);
						RaiseInsertionPointChanged();
						break;

					case Direction.Backwards:
						if (InsertionPoint == 0)
							return;
						DeleteWithCharacterEvents(Document, InsertionPoint - length, length, direction);
						RaiseInsertionPointChanged();
						break;

					default:
						throw new ArgumentOutOfRangeException("direction");
				}

			}
		}

		///<summary>Deletes the selected text.</summary>
		internal void DeleteSelection()
		{
			if (!HasSelection)
				return;

			var start = Math.Min(InsertionPoint, SelectionAnchor.Value);
			var end = Math.Max(InsertionPoint, SelectionAnchor.Value);
			// The anchor is cleared before the text shrinks, so it never points past the end and
			// trips the range check in its setter.
			SelectionAnchor = null;
			DeleteWithCharacterEvents(Document, start, end - start, Direction.Backwards);

			// Refreshes formatting from the text now at the caret and queues the change
			// notification.
			SetInsertionPoint(InsertionPoint, GetInsertionPointRequest.Nonseparator, true);
		}

		public void Clear()
		{
			using (BeginInsertionPointChange())
			{
				SelectionAnchor = null;
				// The caret is reset before the text is removed, so it never sits beyond the new
				// length of zero.
				InsertionPoint = 0;
				DocumentController.Delete(Document, 0, Document.Text.Length);
                InvalidateContext();
                RaiseInsertionPointChanged();
			}
		}

		/// <summary>
		/// Deletes a selection if there is one, otherwise a character or word. Word deletion
		/// selects to the next word break with MoveInsertionPoint and then deletes that selection.
		/// </summary>
		public void DeleteUnit(MoveInsertionPointUnit unit, int length, Direction direction)
		{
			using (BeginInsertionPointChange())
			{
				ClearSelectionAnchorIfEmpty();
				switch (unit)
				{
					case MoveInsertionPointUnit.Character:
						if (SelectionAnchor != null)
							DeleteSelection();
						else
							Delete(length, direction);
						break;

					case MoveInsertionPointUnit.Word:
						if (length != 1)
							throw new NotImplementedException();
						if (direction == Direction.Backwards)
						{
							ClearSelectionAnchorIfEmpty();
							// Backwards, an existing selection is deleted first, and then the word
							// before the caret is removed as well.
							if (SelectionAnchor != null)
								DeleteSelection();
							MoveInsertionPoint(MoveInsertionPointUnit.Word, Direction.Backwards, true);
							DeleteSelection();
						}
						else
						{
							// Forwards, an existing selection is deleted instead of the next word.
							if (SelectionAnchor == null)
								MoveInsertionPoint(MoveInsertionPointUnit.Word, Direction.Forwards, true);
							DeleteSelection();
						}
						break;

					default:
						throw new NotImplementedException("This type of unit cannot be deleted.");
				}

				RaiseInsertionPointChanged();
			}
		}

		public void SelectAll()
		{
			SelectionAnchor = 0;
			// The caret goes to the end after the anchor is set at 0, so the formatting refresh
			// merges the style of the whole text.
			SetInsertionPoint(Document.Text.Length, GetInsertionPointRequest.Nonseparator, true);
		}

		/// <summary>
		/// With select, the anchor is fixed at the caret before moving. Without select, a selection
		/// collapses to its edge in the direction of travel and the caret does not move further;
		/// for example, caret 3, anchor 8 and Forwards leave the caret at 8.
		/// </summary>
		public void MoveInsertionPoint(MoveInsertionPointUnit unit, Direction direction, bool select)
		{
			using (BeginInsertionPointChange())
			{
				if (select)
				{
					if (SelectionAnchor == null)
						SelectionAnchor = InsertionPoint;
				}
				else
				{
					if (SelectionAnchor != null)
					{
						if ((SelectionAnchor.Value > InsertionPoint && direction == Direction.Forwards)
							|| (SelectionAnchor.Value < InsertionPoint && direction == Direction.Backwards))
						{
							InsertionPoint = SelectionAnchor.Value;
						}

						ClearSelectionAnchor();
						_parent.UpdateSelection();
						return;
					}
				}

				var original = InsertionPoint;
				// A move past either end of the text does nothing.
				if (original == 0 && direction == Direction.Backwards)
					return;
				if (original == Document.Text.Length && direction == Direction.Forwards)
					return;

				switch (unit)
				{
					case MoveInsertionPointUnit.Character:
						SetInsertionPoint(original + (direction == Direction.Backwards ? -1 : 1),
							GetInsertionPointRequest.Nonseparator, true);
						break;

					case MoveInsertionPointUnit.Word:
					case MoveInsertionPointUnit.Sentence:
					case MoveInsertionPointUnit.Paragraph:
						SetInsertionPoint(BreakFinder.GetNextBreak(Document.Text, original, direction, unit),
							GetInsertionPointRequest.Nonseparator, true);
						break;

					case MoveInsertionPointUnit.LineEnd:
						// Line-based moves are computed by the parent from layout, using the
						// current attachment to resolve ambiguous positions.
						SetInsertionPoint(_parent.MoveToLineEnd(original, InsertionPointAttachment, direction),
						(direction == Direction.Backwards ? GetInsertionPointRequest.ItemBefore : GetInsertionPointRequest.ItemAfter), true);
						break;

					case MoveInsertionPointUnit.Line:
						SetInsertionPoint(_parent.MoveByLine(original, InsertionPointAttachment, direction), InsertionPointAttachment, true);
						break;

					case MoveInsertionPointUnit.DocumentEnd:
						SetInsertionPoint(direction == Direction.Backwards ? 0 : Document.Text.Length,
							GetInsertionPointRequest.Nonseparator, true);
						break;

					default:
						throw new NotImplementedException("unit");
				}
			}
		}

		/// <summary>
		/// Null means mixed alignment and is only accepted during a formatting refresh. A user-set
		/// value is written to each paragraph returned for the selection, looked up with
		/// ItemBefore.
		/// </summary>
		public TextAlignment? TextAlignment
		{
			get { return _textAlignment; }
			set
			{
				if (value == null && !_updatingFormatting)
					throw new ArgumentNullException("TextAlignment must be set to non-null value");

				_textAlignment = value;
				if (!_updatingFormatting)
					foreach (var paragraph in GetSelectionTextBases<Paragraph>(TextBaseLevel.Paragraph, false,
						GetInsertionPointRequest.ItemBefore))
						paragraph.TextAlignment = (TextAlignment) TextAlignment;
			}
		}

		public void SetInsertionPoint(int value, GetInsertionPointRequest attachment)
		{
			// Skips all work, including the formatting refresh and events, when neither the value
			// nor the attachment changes.
			if (value != _insertionPoint || attachment != this.InsertionPointAttachment)
				SetInsertionPoint(value, attachment, true);
		}

		private void SetInsertionPointInternal(int value, GetInsertionPointRequest attachment)
		{
			// Clamps to 0 through the text length; for example, -3 becomes 0 and length+2 becomes
			// length.
			_insertionPoint = Math.Max(0, Math.Min(Document.Text.Length, value));
			this.InsertionPointAttachment = attachment;
			InvalidateContext();
		}

		private void SetInsertionPoint(int value, GetInsertionPointRequest attachment, bool raise)
		{
			SetInsertionPointInternal(value, attachment);
			TextStyle textStyle = null;
			TextAlignment? alignment = null;

			// For a selection, the merged style of its runs is used, and the alignment is kept
			// only if every selected paragraph agrees; otherwise it becomes null.
			if (HasSelection)
			{
				//Get the style and alignment information for the selection
				textStyle = TextStyle.Merge(GetSelectionTextStyles(false));
				alignment = null;
				var paragraphs = GetSelectionTextBases<Paragraph>(TextBaseLevel.Paragraph, false, GetInsertionPointRequest.ItemAfter);
				if(paragraphs.Any())
				{
					alignment = paragraphs.First().TextAlignment;
					if( paragraphs.Any( p => p.TextAlignment != alignment))
						alignment = null;
				}
			}
			else
			{
				//Get the style and alignment information the insertion point
				var run = Document.GetChildAtIndex(InsertionPoint, GetInsertionPointRequest.Nonseparator).GetAncestor<TextRun>();
				if (run != null)
					textStyle = run.TextStyle;

				var paragraph = run.GetAncestor<Paragraph>();
				if (paragraph != null)
					alignment = paragraph.TextAlignment;
			}

			//Update the controller fields with the new info.
			_updatingFormatting = true;

			if(textStyle != null)
				textStyle.CopyTo(TextStyle);

			TextAlignment = alignment;
			_updatingFormatting = false;

			// The cursor is updated after every caret move, whether or not an event is raised.
			_parent.UpdateCursor();

			if (raise)
				RaiseInsertionPointChanged();
		}

		private IEnumerable<TextStyle> GetSelectionTextStyles(bool splitAtEnds)
		{
			return GetSelectionTextBases<TextRun>(TextBaseLevel.TextRun, splitAtEnds).Select(t => t.TextStyle);
		}

		private IEnumerable<T> GetSelectionTextBases<T>(TextBaseLevel textBaseLevel, bool splitAtEnds,
			GetInsertionPointRequest request = GetInsertionPointRequest.ItemAfter) where T : TextBase
		{
            var retVal = TextBaseSplitter.GetSelectionTextBases<T>(textBaseLevel, splitAtEnds, Document, InsertionPoint, SelectionAnchor, request );
            // Splitting runs at the selection edges changes the document structure, so the
            // parent's cursor is refreshed.
            if (splitAtEnds)
				_parent.UpdateCursor();
            return retVal;
        }

		/// <summary>
		/// Clearing bold writes null rather than a normal weight.
		/// </summary>
		public bool IsBold
		{
			get { return TextStyle.FontWeight.GetValueOrDefault() == FontWeight.Bold; }
			set
			{
				// When the value is unchanged, the handler is called directly so the value is
				// still pushed to every selected run.
				if (IsBold == value)
					TextStylePropertyChanged(this, new PropertyChangedEventArgs("FontWeight"));
				else
					TextStyle.FontWeight = value ? FontWeight.Bold : (FontWeight?) null;
				RaiseInsertionPointChanged();
			}
		}

		public bool IsItalic
		{
			get { return TextStyle.FontStyle.GetValueOrDefault() == FontStyle.Italic; }
			set
			{
				if (IsItalic == value)
					TextStylePropertyChanged(this, new PropertyChangedEventArgs("FontStyle"));
				else
					TextStyle.FontStyle = value ? FontStyle.Italic : (FontStyle?) null;
				RaiseInsertionPointChanged();
			}
		}

		public bool IsUnderline
		{
			get { return TextStyle.TextDecoration.GetValueOrDefault() == TextDecoration.Underline; }
			set
			{
			    if(IsUnderline == value)
			        TextStylePropertyChanged(this, new PropertyChangedEventArgs("TextDecoration"));
			    else
				    TextStyle.TextDecoration = value ? TextDecoration.Underline : (TextDecoration?) null;
				RaiseInsertionPointChanged();
			}
		}

		/// <summary>
		/// Callback for the text processor: deletes originalLength characters before the caret,
		/// then inserts the replacement. A TextBase replacement is cloned and given the current
		/// style first.
		/// </summary>
		private void AutoReplace(TextContext context, int originalLength, object replacement, bool verbatim)
		{
			Delete(originalLength, Direction.Backwards);

			if (replacement is TextBase textBase)
			{
				var text = textBase.Clone();
				text.SetTextStyle(this.TextStyle, true);
				Insert(text, verbatim);
			}
			else
			{
				Insert(replacement, verbatim);
			}
		}

		/// <summary>
		/// Raises InsertionPointChanging on every call, nested ones included. Dispose the returned
		/// token to end the scope.
		/// </summary>
		private IDisposable BeginInsertionPointChange()
		{
			InsertionPointChanging?.Invoke(this, EventArgs.Empty);
			return _suppressInsertionPointChanged.GetToken();
		}

		/// <summary>
		/// Inside a change scope the event is only requested from the suppressor, which reports
		/// back through OnSuppressionEnded.
		/// </summary>
		private void RaiseInsertionPointChanged()
		{
			if (_suppressInsertionPointChanged.IsSuppressed)
				_suppressInsertionPointChanged.RequestFireEvent();
			else
				InsertionPointChanged?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseCharacterEvent(char character, CharacterEventType eventType,
			string textReplacement = null)
		{
            // TextReplacement defaults to the character itself when no replacement text is given.
            CharacterTyped?.Invoke(this, new CharacterEventArgs()
            {
                Character = character,
                EventType = eventType,
                TextReplacement = textReplacement ?? character.ToString()
            });
        }

		    /// <summary>
		    /// Does nothing without a text processor or for verbatim input. Otherwise it rewinds
		    /// the caret silently over the inserted characters, then steps forward one at a time,
		    /// letting the processor complete or replace words and appending each character to
		    /// insertedText.
		    /// </summary>
		    private void CheckIfWordCompleted(int charsInserted, bool verbatim, ref string insertedText )
		    {
			    if (_parent.TextProcessor == null | verbatim)
				    return;

			    SetInsertionPointInternal(InsertionPoint - charsInserted, GetInsertionPointRequest.Nonseparator);

			    for (int i = 0; i < charsInserted; i++)
			    {
				    bool nextSeparator = Characters.IsWordSeparator(Document.Text, InsertionPoint + 1);
				    bool previousSeparator = Characters.IsWordSeparator(Document.Text, InsertionPoint - 1);
				    bool thisSeparator = Characters.IsWordSeparator(Document.Text, InsertionPoint);

				    // Autocomplete runs only for a single inserted separator that sits between a
				    // non-separator and another separator.
				    if ((charsInserted == 1 && !previousSeparator) && thisSeparator && nextSeparator)
					    _parent.TextProcessor.AutoComplete(Context,
                            new Action<TextContext, int, object, bool>(AutoReplace));

				    // A separator right after a non-separator ends a word; for example, typing a
				    // space after "cat" reaches this with the caret on the space.
				    if (thisSeparator && !previousSeparator)
					    _parent.TextProcessor.OnWordCompleted(Context,
                            new Action<TextContext, int, object, bool>(AutoReplace), ref insertedText);

				    if (InsertionPoint < Document.Text.Length)
					    insertedText += Document.Text[InsertionPoint];
				    // Only the last step uses the raising-capable overload with raise false, so
				    // formatting is refreshed once; earlier steps just move the caret.
				    if (i == charsInserted - 1)
					    SetInsertionPoint(InsertionPoint + 1, GetInsertionPointRequest.Nonseparator, false);
				    else
					    SetInsertionPointInternal(InsertionPoint + 1, GetInsertionPointRequest.Nonseparator);
			    }
		    }

		public bool CanAutoComplete
		{
			get
			{
				// True when the position at the caret is a word separator and the one before it is
				// not.
				return Characters.IsWordSeparator(Document.Text, InsertionPoint)
					&& !Characters.IsWordSeparator(Document.Text, InsertionPoint - 1);
			}
		}

		public void RaiseBeforeCommandExecuted()
		{
			OnBeforeCommandExecuted?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Returns the new snapshot's Id, or null when it equals the top snapshot and nothing was
		/// pushed.
		/// </summary>
		public string PushUndoState()
		{
			return PushUndoStateInternal() ? _undoStack.Peek().Id : null;
		}

		private bool PushUndoStateInternal()
		{
			SymbolTextBoxState state = new SymbolTextBoxState(Guid.NewGuid().ToString(), Document, InsertionPoint,
				SelectionAnchor, this.InsertionPointAttachment, IsBold, IsItalic, IsUnderline, TextAlignment);

			// The check uses SymbolTextBoxState.Equals, which ignores caret position, so a caret
			// move alone does not add an undo entry.
			if (_undoStack.Count > 0 && _undoStack.Peek().Equals(state))
				return false;

			_undoStack.Push(state);
			return true;
		}

		/// <summary>
		/// Pops and applies the top snapshot and returns its Id, or null when the stack is empty.
		/// Applying does not push a new entry, so repeated calls step further back.
		/// </summary>
		public string UndoLastAction()
		{
			if (_undoStack.Count > 0)
			{
				var state = _undoStack.Pop();
				state.Apply(this);
				return state.Id;
			}
			return null;
		}

		public string PeekIdLastAction()
		{
			// Returns the Id UndoLastAction would restore next, without changing the stack.
			if (_undoStack.Count > 0)
				return _undoStack.Peek().Id;

			return null;
		}

		public void ClearUndoStack()
		{
			_undoStack.Clear();
		}
	}
}
