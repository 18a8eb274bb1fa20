/*
 * Turns the editing controller's insertion point and selection anchor into visual state on the
 * view-model tree, and turns screen positions and line moves back into document insertion points.
 * UpdateCursor finds the text run holding the insertion point, sets its cursor offset and then
 * calls UpdateSelection. UpdateSelection undoes the last selection and re-marks text ranges,
 * symbol paddings and whole symbols between caret and anchor. The previous cursor owner and the
 * selected view models are kept in fields so each refresh can undo them first. MoveByLine and
 * MoveToLineEnd read each symbol run view model's ParagraphLine, and MoveByLine hands off to
 * GetNearestInsertionPoint, which ranks rendered runs with GetNearestDistance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Common;

namespace SyreVan.Text.Controls.ViewModels
{
    public class SymbolTextBoxViewModel : SymbolTextBlockViewModel
    {
        /// <summary>
        /// The controller is registered for disposal with this view model. The closing
        /// OnDocumentChanged call throws ArgumentNullException if Document is null, so a box can't
        /// be built without a document.
        /// </summary>
        public SymbolTextBoxViewModel(Document document, TextProcessor textProcessor)
            : base(document)
        {
            _textProcessor = textProcessor;
            _controller = AddDisposable(new Controller(this));
            OnDocumentChanged();
        }

        public event EventHandler DocumentChanged;

        public TextProcessor TextProcessor
        {
            get { return _textProcessor; }
        }

        public Controller Controller
        {
            get { return _controller; }
        }

        public bool SpellCheck
        {
            get { return _spellCheck; }
            // A change notification is raised only when the value actually differs.
            set
            {
                if (_spellCheck != value)
                {
                    _spellCheck = value;
                    NotifyOfPropertyChange("SpellCheck");
                }
            }
        }

        public bool AllowTextAlignment
        {
            get
            {
                return _allowTextAlignment;
            }
            // Unlike SpellCheck, this notifies on every assignment, even when the value is
            // unchanged.
            set
            {
                _allowTextAlignment = value;
                NotifyOfPropertyChange("AllowTextAlignment");
            }
        }



        /// <summary>
        /// A document must be present before DocumentChanged subscribers are told about it.
        /// </summary>
        protected override void OnDocumentChanged()
        {
            if (this.Document == null)
                throw new ArgumentNullException("Document");

            var handler = DocumentChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// When position is null, the cursor and selection are redrawn through UpdateCursor after
        /// the base highlight is applied.
        /// </summary>
        public override void Highlight(int? position, int? end = null)
        {
            base.Highlight(position, end);
            if (position.HasValue == false)
                UpdateCursor();
        }

        /// <summary>
        /// Index 0 is resolved against the leading paragraph when one exists, and every other index
        /// against the document. The out offset is relative to the returned child, not to its text
        /// run.
        /// </summary>
        private TextBase GetChildContainingInsertionPoint(int insertionPoint, GetInsertionPointRequest insertionPointAttachment, out int offset)
        {
            return ((LeadingParagraph != null && insertionPoint == 0) ? LeadingParagraph.ModelObject : Document).GetChildAtIndex(insertionPoint, insertionPointAttachment, out offset);
        }

        internal void UpdateCursor()
        {
            // The previous owner's cursor is cleared first, so only the run found below keeps a
            // cursor position set here.
            if (_cursorOwnerViewModel != null)
            {
                _cursorOwnerViewModel.CursorPosition = null;
                _cursorOwnerViewModel = null;
            }

            var child = GetChildContainingInsertionPoint(this.Controller.InsertionPoint, this.Controller.InsertionPointAttachment, out var offset);
            var textRun = child.GetAncestor<TextRun>();
            if (textRun != null)
            {
                // Converts the child-relative offset into a text-run offset by adding the lengths
                // of earlier siblings: with children "ab" and "cd" and the caret at offset 1 in
                // "cd", the run offset is 3.
                if (textRun.Children.FirstOrDefault() != child)
                    offset += textRun.Children.TakeWhile(t => t != child).Sum(t => t.Text.Length);

                // The view model may be missing, in which case no cursor is shown, but the
                // selection is still refreshed.
                _cursorOwnerViewModel = (TextRunViewModel)GetViewModelFromModel(textRun);
                if (_cursorOwnerViewModel != null)
                {
                    _cursorOwnerViewModel.CursorPosition = offset;
                    if (_cursorOwnerViewModel.View != null)
                        _cursorOwnerViewModel.View.BringCursorIntoView();
                }
            }

            UpdateSelection();
        }

        /// <summary>
        /// Holds every view model marked by the last UpdateSelection so the next call can undo
        /// those marks.
        /// </summary>
        private readonly List<SymbolTextViewModelBase> _selectedViewModels = new List<SymbolTextViewModelBase>();
        private bool _spellCheck = true;
        private TextRunViewModel _cursorOwnerViewModel;
        private readonly TextProcessor _textProcessor;
        private readonly Controller _controller;
        private bool _allowTextAlignment = true;

        /// <summary>
        /// Previous marks are undone before anything else, so a call with no selection just clears
        /// the display.
        /// </summary>
        public void UpdateSelection()
        {
            foreach (var selectedViewModel in _selectedViewModels)
                selectedViewModel.RemoveSelection();

            _selectedViewModels.Clear();

            if (Controller.HasSelection)
            {
                // The selection runs from the smaller to the larger of caret and anchor, whichever
                // way it was made.
                var start = Math.Min(Controller.InsertionPoint, Controller.SelectionAnchor.Value);
                var end = Math.Max(Controller.InsertionPoint, Controller.SelectionAnchor.Value);

                // Both ends are resolved with Nonseparator attachment. startOffset is the offset
                // of start within its child and becomes the first run's selection start.
                var startTextRun = this.Document.GetChildAtIndex(start, GetInsertionPointRequest.Nonseparator, out var startOffset).GetAncestor<TextRun>();
                var endTextRun = this.Document.GetChildAtIndex(end, GetInsertionPointRequest.Nonseparator, out var _).GetAncestor<TextRun>();

                TextRun textRun = startTextRun;
                var currentPosition = start;

                var effectedSymbols = new List<SymbolRun>();

                // Walks text runs forward from the start run. currentPosition advances by each
                // run's selected length until it reaches end or the end run is done.
                while (currentPosition <= end)
                {
                    var symbolRunContainingTextRun = textRun.GetAncestor<SymbolRun>();

                    bool viewModelWithLeftPaddingSelection = false;
                    // A symbol run's left padding is marked when the walk enters it at its first
                    // text run after the starting run, that is, when the selection crosses into it
                    // from before.
                    var isFirstSymbolRun = symbolRunContainingTextRun.Children.First() == textRun;
                    if (isFirstSymbolRun)
                    {
                        if (currentPosition > start) { viewModelWithLeftPaddingSelection = true; }
                        else { viewModelWithLeftPaddingSelection = textRun != startTextRun; }
                    }
                    if (viewModelWithLeftPaddingSelection)
                    {
                        SymbolRunViewModel srvm = (SymbolRunViewModel)GetViewModelFromModel(symbolRunContainingTextRun);
                        srvm.IsLeftPaddingSelected = true;
                        _selectedViewModels.Add(srvm);
                    }

                    // Stopping here, after the left padding check, means a selection ending
                    // exactly at a symbol's start still marks that symbol's left padding.
                    if (currentPosition >= end)
                        break;

                    var trvm = (TextRunViewModel)GetViewModelFromModel(textRun);
                    trvm.SelectionStart = startOffset;
                    // Selects from startOffset to the end of the run or of the selection,
                    // whichever comes sooner: a run of length 5 with startOffset 2 and 10
                    // positions left gets length 3.
                    trvm.SelectionLength = Math.Min(textRun.Text.Length - startOffset, end - currentPosition);

                    if (trvm.SelectionLength > 0)
                    {
                        _selectedViewModels.Add(trvm);
                        currentPosition += trvm.SelectionLength;

                        effectedSymbols.Add(textRun.GetAncestor<SymbolRun>());
                    }

                    bool viewModelWithRightPaddingSelection = false;
                    // Right padding is marked at a symbol's last text run when the selection
                    // continues past it, or when end was reached in a run other than the end run.
                    var isLastSymbolRun = symbolRunContainingTextRun.Children.Last() == textRun;
                    if (isLastSymbolRun)
                    {
                        if (currentPosition < end) { viewModelWithRightPaddingSelection = true; }
                        else { viewModelWithRightPaddingSelection = textRun != endTextRun; }
                    }
                    if (viewModelWithRightPaddingSelection)
                    {
                        SymbolRunViewModel srvm = (SymbolRunViewModel)GetViewModelFromModel(symbolRunContainingTextRun);
                        srvm.IsRightPaddingSelected = true;
                        _selectedViewModels.Add(srvm);
                    }

                    if (textRun == endTextRun)
                        break;

                    // Later runs are selected from their beginning, hence startOffset is reset
                    // below.
                    textRun = TreeHelper.GetNext<TextRun>(textRun, Direction.Forwards);
                    if (textRun == null)
                        break;

                    startOffset = 0;
                }

                // Keeps each touched symbol once, and only if every one of its text runs is
                // selected from offset 0 through its full length.
                effectedSymbols = effectedSymbols
                    .Distinct()
                    .Where(s => s.Children.Cast<TextRun>().Select(t => (TextRunViewModel)GetViewModelFromModel(t))
                        .All(t => t.SelectionStart == 0 && t.SelectionLength >= t.ModelObject.Text.Length))
                    .ToList();

                // Whole-symbol marking, with both paddings, happens only if at least one fully
                // covered symbol has non-whitespace text. A selection of whitespace symbols alone
                // keeps only the run and padding marks.
                if (effectedSymbols.Any(s => string.IsNullOrWhiteSpace(s.Text) == false))
                {
                    foreach (var effectedSymbol in effectedSymbols)
                    {
                        var srvm = (SymbolRunViewModel)GetViewModelFromModel(effectedSymbol);
                        srvm.IsSymbolSelected = true;
                        srvm.IsLeftPaddingSelected = true;
                        srvm.IsRightPaddingSelected = true;
                        _selectedViewModels.Add(srvm);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when no symbol run contains the index. Line membership comes from each symbol
        /// run view model's ParagraphLine, and newline symbols are left out so the result stops
        /// before a line break.
        /// </summary>
        internal int MoveToLineEnd(int insertionPoint, GetInsertionPointRequest attachment, Direction direction)
        {
            var document = this.Document;
            var symbolRun = document.GetChildAtIndex(insertionPoint, attachment).GetAncestor<SymbolRun>();
            if (symbolRun == null) return 0;
            var lineNumber = GetLineNumber(symbolRun);
            var textRuns = symbolRun.GetAncestor<Paragraph>().Children
                .Where(child => GetLineNumber((SymbolRun)child) == lineNumber && child.Text != "\n");

            // If the line holds only newline symbols, the insertion point is returned unchanged.
            if (!textRuns.Any())
                return insertionPoint;

            if (direction == Direction.Backwards)
            {
                return TreeHelper.GetPosition(document, textRuns.First());
            }
            else
            {
                var last = textRuns.Last();
                // Moving forwards lands after the last symbol's text: a last symbol at position 40
                // with text length 3 gives 43.
                return TreeHelper.GetPosition(document, last) + last.Text.Length;
            }
        }

        /// <summary>
        /// Keeps the caret's horizontal screen position and looks for the closest insertion point
        /// on the neighbouring line, possibly in another paragraph. The input is returned unchanged
        /// when the run has no view or there is nowhere to go.
        /// </summary>
        internal int MoveByLine(int insertionPoint, GetInsertionPointRequest insertionPointAttachment, Direction direction)
        {
            var child = GetChildContainingInsertionPoint(insertionPoint, insertionPointAttachment, out var offset);

            TextRun textRun;
            textRun = child.GetAncestor<TextRun>();

            var textView = ((TextRunViewModel)GetViewModelFromModel(textRun))?.View;
            if (textView == null)
                return insertionPoint;

            // The x coordinate is the width of the run's text up to offset, trailing whitespace
            // included, converted to screen space.
            var cursorPosition = textView.PointToScreen(new Common.Point(textView.GetWidthIncludingTrailingWhitespace(offset), 0));

            int lineNumber = GetLineNumber(textRun.GetAncestor<SymbolRun>());

            if (direction == Direction.Backwards)
                lineNumber--;
            else
                lineNumber++;

            var paragraph = textRun.GetAncestor<Paragraph>();

            if (lineNumber < 0)
            {
                paragraph = TreeHelper.GetNext<Paragraph>(paragraph, Direction.Backwards);
                if (paragraph == null)
                {
                    if (LeadingParagraph != null)
                    {
                        paragraph = (Paragraph)LeadingParagraph.ModelObject;
                    }
                    else
                    {
                        return insertionPoint;
                    }
                }

                lineNumber = GetLineNumber((SymbolRun)paragraph.Children.Last());
            }
            else if (lineNumber > GetLineNumber((SymbolRun)paragraph.Children.Last()))
            {
                paragraph = TreeHelper.GetNext<Paragraph>(paragraph, Direction.Forwards);
                if (paragraph == null && LeadingParagraph != null && insertionPoint == 0)
                {
                    paragraph = (Paragraph)this.Document.Children[0];
                }
                if (paragraph == null)
                    return insertionPoint;
                lineNumber = 0;
            }

            // Attachment is not allowed here, so separators followed by text are dropped from the
            // candidates. The attachment result only overwrites the local parameter.
            return GetNearestInsertionPoint(paragraph, lineNumber, cursorPosition, false, out insertionPointAttachment);
        }

        public int GetLineNumber(SymbolRun symbolRun)
        {
            // The line index comes from the view model's layout, so the symbol run must have a
            // view model.
            return ((SymbolRunViewModel)GetViewModelFromModel(symbolRun)).ParagraphLine;
        }

        /// <summary>
        /// Measures from the point to the nearest edge of the run's rectangle, and gives 0 when the
        /// point is inside: with width 100 and height 20, a point at local (130, -5) gives delta
        /// (30, -5) and a distance of about 30.4.
        /// </summary>
        public static double GetNearestDistance(TextRunViewModel textRunView, Common.Point pointOnScreen)
        {
            var pointOnTextRun = textRunView.View.PointFromScreen(pointOnScreen);

            var delta = new Common.Point(pointOnTextRun.X, pointOnTextRun.Y);

            if (delta.X > 0) { delta.X = Math.Max(0, delta.X - textRunView.View.ActualWidth); }
            if (delta.Y > 0) { delta.Y = Math.Max(0, delta.Y - textRunView.View.ActualHeight); }

            return Math.Sqrt(delta.X * delta.X + delta.Y * delta.Y);
        }

        /// <summary>
        /// Compares only one axis, X when arrangedHorizontally and Y otherwise. Each paragraph's
        /// first text run and the runs of the leading paragraph's first child are measured against
        /// their top-left corner. Returns null if none of them has a view.
        /// </summary>
        public Paragraph GetNearestParagraph(Common.Point pointOnScreen, bool arrangedHorizontally)
        {
            var textRunViews = this.Document.Children.Select(p =>
                GetViewModelFromModel(p.GetChildren<TextRun>().First()));

            var controlViewModels =
                this.LeadingParagraph != null ? this.LeadingParagraph.Children[0].Children :
                    Enumerable.Empty<SymbolTextViewModelBase>();

            // The cast requires every child taken from the leading paragraph to be a
            // TextRunViewModel.
            var nearestItem = textRunViews.Concat(controlViewModels).Cast<TextRunViewModel>()
                .Select(x => new { ViewModel = x, View = x.View })
                .Where(x => x.View != null)
                .Select(t => new { Key = t.ViewModel.ModelObject.GetAncestor<Paragraph>(),
                    Value = arrangedHorizontally ? Math.Abs(pointOnScreen.X - t.View.PointToScreen(new Common.Point()).X) : Math.Abs(pointOnScreen.Y - t.View.PointToScreen(new Common.Point()).Y) })
                .OrderBy(p => p.Value).Select(p => p.Key).FirstOrDefault();

            return nearestItem;
        }

        public int GetNearestInsertionPoint(Paragraph paragraph, int? lineNumber, Common.Point pointOnScreen, bool allowAttachment, out GetInsertionPointRequest attachment)
        {
            // Only runs with a view are considered, and only those on the given line, or on all
            // lines when lineNumber is null.
            var children = paragraph.Children.Select(c => (SymbolRunViewModel)GetViewModelFromModel(c))
                .Where(c => lineNumber.HasValue ? c.ParagraphLine == lineNumber.Value : true)
                .SelectMany(c => c.Children.Cast<TextRunViewModel>()).Where(t => t.View != null);

            attachment = GetInsertionPointRequest.Nonseparator;

            // The leading paragraph always maps to insertion point 0.
            if (this.LeadingParagraph != null && (Paragraph) this.LeadingParagraph.ModelObject == paragraph)
                return 0;

            var nearestPoints = children
                .Select(t => new
                {
                    IsSeperator = t.ModelObject.Children.OfType<SeparatorText>().Any(),
                    Distance = GetNearestDistance(t, pointOnScreen),
                    Start = TreeHelper.GetPosition(this.Document, t.ModelObject), // the start position of the textrun
                    Offset = t.GetInsertionPointAtPosition(new Common.Point(t.View.PointFromScreen(pointOnScreen).X, 0)), // the offset in the text run that is nearest pointOnScreen.X
                    Length = t.ModelObject.Text.Length // the length of the textrun
                })
                .OrderBy(i => i.Start + i.Offset)
                .ToList();

            if (!allowAttachment)
            {
                // A separator immediately followed by a non-separator is removed, so [separator,
                // word] leaves only the word candidate. i-- - 1 removes index i-1 and steps i back
                // so the new neighbouring pair is checked.
                for (var i = 1; i < nearestPoints.Count; i++)
                {
                    if (!nearestPoints[i].IsSeperator && nearestPoints[i - 1].IsSeperator)
                        nearestPoints.RemoveAt(i-- - 1);
                }
            }

            if (nearestPoints.Count == 0)
                return 0;

            // OrderBy is stable, so on equal distances the earliest document position wins.
            var item = nearestPoints.OrderBy(i => Math.Abs(i.Distance)).First();

            // An offset at the end of a non-empty run is the same index as the start of the next
            // run, so ItemBefore is requested to tie the index to this run.
            if (allowAttachment && item.Offset == item.Length && item.Length != 0)
            {
                attachment = GetInsertionPointRequest.ItemBefore;
            }
            return item.Start + item.Offset;
        }
    }
}
