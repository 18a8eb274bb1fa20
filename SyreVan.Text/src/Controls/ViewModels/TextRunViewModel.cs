/*
 * Exposes one text run to the view layer: it keeps the run's text style, turns the run's
 * TextChanged event into a change notification for Text, and holds cursor, selection and highlight
 * state. Hit-testing goes through the attached ITextRunView, which reports the width of each
 * prefix of the text. GetInsertionPointAtPosition walks those widths to map an X coordinate to a
 * character index.
 */
using System;
using SyreVan.Common;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Text.Controls.ViewModels
{
    public class TextRunViewModel : SymbolTextViewModelBase, IHighlightable
    {
        private int? _cursorPosition;
        private int _selectionStart;
        private int _selectionLength;
        private bool _isHighlighted;

        public TextRunViewModel(TextRun textRun, SymbolTextBlockViewModel parent)
            : base(textRun, parent)
        {
            // Text changes:
            this.AddDisposableEventHandler(e => textRun.TextChanged += e, e => textRun.TextChanged -= e, TextChanged);
            // TextStyle is read once here and has only a private setter, so later style changes on
            // the run are not picked up by this view model.
            TextStyle = textRun.TextStyle;
        }
        
        // As the undo module replaces child items when it undoes changes, we need to update the view if the Text of the run changes
        private void TextChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(() => Text);
        }

        public int? CursorPosition
        {
            get { return _cursorPosition; }
            set
            {
                // Each setter below follows this pattern: assigning the value it already holds
                // raises no notification.
                if (_cursorPosition != value)
                {
                    _cursorPosition = value;
                    NotifyOfPropertyChange(() => CursorPosition);
                }
            }
        }

        /// <summary>
        /// Selection start in responsive font characters (*!*not* the PlainText)
        /// </summary>
        public int SelectionStart
        {
            get { return _selectionStart; }
            set
            {
                if (_selectionStart != value)
                {
                    _selectionStart = value;
                    NotifyOfPropertyChange(() => SelectionStart);
                }
            }
        }

        /// <summary>
        /// Selection length in responsive font characters (*!*not* the PlainText)
        /// </summary>
        public int SelectionLength
        {
            get { return _selectionLength; }
            set
            {
                if (_selectionLength != value)
                {
                    _selectionLength = value;
                    NotifyOfPropertyChange(() => SelectionLength);
                }
            }
        }

        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            set
            {
                if (_isHighlighted != value)
                {
                    _isHighlighted = value;
                    NotifyOfPropertyChange(() => IsHighlighted);
                }
            }
        }

        public TextStyle TextStyle { get; private set; }

        /// <summary>
        /// Only the length is cleared, so SelectionStart keeps its value after the selection is
        /// removed.
        /// </summary>
        public override void RemoveSelection()
        {
            SelectionLength = 0;
        }

        /// <summary>
        /// Returns the insertion point from 0 to Text.Length whose prefix width is nearest to
        /// position.X. Index 0 has width 0, so the search starts with distance |X|. The break
        /// relies on widths not shrinking as i grows. For example, with widths 10, 20 and 30 and X
        /// = 16, the distances are 6 at i=1 and 4 at i=2. At i=3 the distance is 14 and the width
        /// is past X, so the loop stops and returns 2.
        /// </summary>
        public int GetInsertionPointAtPosition(Point position)
        {
            int selectionStart = 0;
            double closestDistance = Math.Abs(position.X);
            for (int i = 1; i <= Text.Length; i++)
            {
                // Without a view, every width counts as 0. Every distance then equals |X|, each
                // tie moves the result later and the loop never breaks, so the result is
                // Text.Length.
                double distanceToInsertionPoint = View?.GetWidthIncludingTrailingWhitespace(i) ?? 0;
                double distance = Math.Abs(distanceToInsertionPoint - position.X);
                if (distance <= closestDistance) // if they're equal, favour later distances
                {
                    selectionStart = i;
                    closestDistance = distance;
                }
                else if (distanceToInsertionPoint > position.X)
                {
                    break;
                }
            }
            return selectionStart;
        }

        public ITextRunView View { get; set; }
        /// <summary>
        /// Selection highlight on a * !* per word * !* basis.
        /// </summary>
        public bool HighlightMultipleParts { get; set; }
    }
}
