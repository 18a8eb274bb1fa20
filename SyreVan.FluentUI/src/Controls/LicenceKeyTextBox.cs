/*
 * Splits licence key entry across three template text boxes of five characters each. Once the
 * template is applied, each box gets three handlers: one moves focus onward after the fifth typed
 * character, one selects all text on focus, and one spreads a long paste across all three boxes.
 * Focus starts in the first box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyreVan.FluentUI.ViewModels;

namespace SyreVan.FluentUI.Controls
{
    [TemplatePart(Name = "PART_TextBox1", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_TextBox2", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_TextBox3", Type = typeof(TextBox))]
    public class LicenceKeyTextBox : Control
    {
        /// <summary>
        /// Holds the three template parts in order. The index decides which five-character slice a
        /// paste writes into.
        /// </summary>
        private TextBox[] _textBoxes;

        static LicenceKeyTextBox()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            //This style is defined in Themes/Generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LicenceKeyTextBox), new FrameworkPropertyMetadata(typeof(LicenceKeyTextBox)));
            FocusableProperty.OverrideMetadata(typeof(LicenceKeyTextBox), new FrameworkPropertyMetadata(false));
        }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            _textBoxes = new[]
                                  {
                                     GetTemplateChild("PART_TextBox1") as TextBox,
                                     GetTemplateChild("PART_TextBox2") as TextBox,
                                     GetTemplateChild("PART_TextBox3") as TextBox
                                  };

            foreach (var textBox in _textBoxes)
            {
                DataObject.AddPastingHandler(textBox, OnPaste);
                textBox.KeyUp += OnKeyUp;
                textBox.GotFocus += OnGotFocus;
            }

            // Queued on the dispatcher rather than called directly, so focus is requested after
            // the current template pass finishes.
            Dispatcher.InvokeAsync(() => _textBoxes[0].Focus());
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            var textBox = (TextBox) sender;

            // In the Key enumeration, D0 through NumPad9 spans the top-row digits, the letters and
            // the keypad digits. Navigation and editing keys such as Tab or Backspace therefore
            // never advance focus.
            if(textBox.Text.Length == 5 && e.Key >= Key.D0 && e.Key <= Key.NumPad9){
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (!e.SourceDataObject.GetDataPresent(DataFormats.Text, true)) return;

            var pasted = e.SourceDataObject.GetData(DataFormats.Text) as string;

            pasted = LicenceKeyViewModel.StripInvalidCharacters(pasted.Trim().ToUpper());

            // Example: pasting "abcde-fghij-klmno" becomes "ABCDEFGHIJKLMNO", which has 15
            // characters and fills the boxes with ABCDE, FGHIJ and KLMNO. Characters past 15 are
            // dropped. A shorter paste falls through to the normal paste into the focused box.
            if (pasted.Length >= _textBoxes.Length * 5)
            {
                for (int i = 0; i < _textBoxes.Length; i++)
                {
                    _textBoxes[i].Text = pasted.Substring(i * 5, 5);
                }
                // Cancelling stops the default paste from also inserting the raw text into the
                // focused box.
                e.Handled = true;
                e.CancelCommand();
            }
        }
    }
}
