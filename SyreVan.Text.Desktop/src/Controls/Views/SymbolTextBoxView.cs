/*
 * Keyboard-focusable editor for symbol text. Key presses and typed text become commands on the
 * view model's controller, and a click moves the insertion point to the nearest paragraph and
 * position. The template supplies the inner block view, which the cursor adorner attaches to.
 * UpdateCursor and BringCursorIntoView place the cursor using the width of the formatted text
 * before it. Command bindings are rebuilt each time SymbolText changes, so keys always drive the
 * current controller.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyreVan.Drawing;
using SyreVan.Text.Controls.Adorners;
using SyreVan.Text.Controls.Framework.UI;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Text.Controls.Views
{
    /// <summary>
    /// Edits symbol text: keys and typed text become the editing commands of <see cref="SymbolText"/>'s controller, a click
    /// places the insertion point, and a blinking cursor shows it. The text is shown by the template's inner
    /// <see cref="SymbolTextBlockView"/> (Themes/Generic.xaml).
    /// </summary>
    public class SymbolTextBoxView : Control
    {
        /// <summary>
        /// The change callback rebuilds the command bindings whenever a new view model is assigned.
        /// </summary>
        public static readonly DependencyProperty SymbolTextProperty =
            DependencyProperty.Register(nameof(SymbolText), typeof(SymbolTextBoxViewModel), typeof(SymbolTextBoxView),
                new FrameworkPropertyMetadata(null, (d, e) => ((SymbolTextBoxView)d).OnSymbolTextChanged()));

        /// <summary>
        /// The default is true; the value is passed to the key mapper so it can decide what Return
        /// does.
        /// </summary>
        public static readonly DependencyProperty AcceptsReturnProperty =
            DependencyProperty.Register(nameof(AcceptsReturn), typeof(bool), typeof(SymbolTextBoxView), new FrameworkPropertyMetadata(true));

        private CursorAdorner _cursor;

        static SymbolTextBoxView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SymbolTextBoxView), new FrameworkPropertyMetadata(typeof(SymbolTextBoxView)));
            // A Control is not focusable by default, and without focus it would get no key or text
            // input.
            FocusableProperty.OverrideMetadata(typeof(SymbolTextBoxView), new FrameworkPropertyMetadata(true));
        }

        public SymbolTextBoxViewModel SymbolText
        {
            get => (SymbolTextBoxViewModel)GetValue(SymbolTextProperty);
            set => SetValue(SymbolTextProperty, value);
        }

        public bool AcceptsReturn
        {
            get => (bool)GetValue(AcceptsReturnProperty);
            set => SetValue(AcceptsReturnProperty, value);
        }

        public SymbolTextBlockView InnerSymbolTextBlock { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template can be applied more than once, so the old adorner is disposed before a
            // new one is made. If the part is missing, the cursor stays null.
            _cursor?.Dispose();
            InnerSymbolTextBlock = GetTemplateChild("PART_SymbolTextBlock") as SymbolTextBlockView;
            _cursor = InnerSymbolTextBlock != null ? new CursorAdorner(InnerSymbolTextBlock, this) : null;
        }

        private void OnSymbolTextChanged()
        {
            // Clear removes every binding on the control, so commands for an old controller do not
            // linger; with no view model, none are left.
            CommandBindings.Clear();
            if (SymbolText != null)
            {
                foreach (var binding in CommandBindingFactory.GetCommandBindings(SymbolText.Controller, GetDirection))
                    CommandBindings.Add(binding);
            }
        }

        private Direction GetDirection(CursorDirection cursorDirection)
        {
            // The cursor key's direction is matched against the flow direction. Right in
            // left-to-right is Forwards, Right in right-to-left is Backwards, and Left in
            // right-to-left is Forwards.
            return (cursorDirection == CursorDirection.Right) == (FlowDirection == FlowDirection.LeftToRight) ? Direction.Forwards : Direction.Backwards;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Focus tracking is enabled for the touch keyboard each time this control takes
            // keyboard focus.
            InputPanel.EnableFocusTracking();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (SymbolText == null || e.Handled)
                return;

            // With Alt held, WPF reports Key.System and puts the real key in SystemKey.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            var command = KeyCommandMapper.MapCommand(key,
                Keyboard.Modifiers.HasFlag(ModifierKeys.Control),
                Keyboard.Modifiers.HasFlag(ModifierKeys.Shift),
                SymbolText.Controller.HasSelection,
                AcceptsReturn,
                SymbolText.AllowTextAlignment,
                out var handled);

            // The mapper can return no command. The control is the command target, so the command
            // bindings added above handle the command.
            command?.Execute(null, this);
            e.Handled = handled;
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            // Text made of control characters, such as backspace or return, is not entered as
            // text.
            if (SymbolText == null || e.Handled || string.IsNullOrEmpty(e.Text) || e.Text.Any(char.IsControl))
                return;

            Commands.EnterText.Execute(e.Text, this);
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Focus is taken before the null check, so a click focuses the control even with no
            // text.
            Focus();
            if (SymbolText == null)
                return;

            var pointOnScreen = PointToScreen(e.GetPosition(this)).ToCommonPoint();
            // The search works in screen coordinates. Text that does not wrap has its paragraphs
            // side by side, so the nearest paragraph is found along the other axis.
            var paragraph = SymbolText.GetNearestParagraph(pointOnScreen, InnerSymbolTextBlock?.TextWrapping == TextWrapping.NoWrap);
            if (paragraph == null)
                return;

            var insertionPoint = SymbolText.GetNearestInsertionPoint(paragraph, null, pointOnScreen, true, out var attachment);
            // The selection anchor is cleared first, so a click collapses the selection to the new
            // insertion point and does not extend it.
            SymbolText.Controller.ClearSelectionAnchor();
            SymbolText.Controller.SetInsertionPoint(insertionPoint, attachment);
            e.Handled = true;
        }

        /// <summary>Puts the cursor at the insertion point inside <paramref name="cursorOwner"/>.</summary>
        internal void UpdateCursor(SymbolRunView symbolRunView, TextRunView cursorOwner)
        {
            // Without a template part there is no adorner, so there is nothing to move.
            if (_cursor == null)
                return;

            _cursor.SymbolRunOwner = symbolRunView;
            _cursor.CursorHeight = cursorOwner.FormattedText?.Height ?? 0;
            // The offset is a delegate, so the adorner works out the position each time it asks
            // and follows layout changes.
            _cursor.GetOffset = () => symbolRunView.TranslatePoint(GetCursorPoint(cursorOwner), InnerSymbolTextBlock);
            _cursor.BeginCursorAnimation();
        }

        internal void BringCursorIntoView(SymbolRunView symbolRunView, TextRunView cursorOwner, bool animated)
        {
            // The rectangle is one unit wide and as tall as the text, so scrolling brings just the
            // cursor into view.
            var point = GetCursorPoint(cursorOwner);
            symbolRunView.BringIntoView(new Common.Rect(point.X, point.Y, 1, cursorOwner.FormattedText?.Height ?? 0), animated);
        }

        /// <summary>
        /// X is the run's offset plus the width of its text up to the cursor, trailing spaces
        /// included, so a run at 12 with 30 units before the cursor puts it at 42. A missing
        /// position counts as 0.
        /// </summary>
        private static Common.Point GetCursorPoint(TextRunView cursorOwner)
        {
            var cursorPosition = cursorOwner.ViewModel.CursorPosition ?? 0;
            return new Common.Point(cursorOwner.Offset.X + cursorOwner.GetFormattedText(cursorOwner.ViewModel, cursorPosition).WidthIncludingTrailingWhitespace, cursorOwner.Offset.Y);
        }
    }
}
