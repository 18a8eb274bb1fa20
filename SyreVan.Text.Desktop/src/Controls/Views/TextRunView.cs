/*
 * Renders one text run for WPF by building PlatformFormattedText from the view model's text and
 * style, with the font family, size, foreground and flow direction taken from the parent symbol
 * run view. FormattedText stays null until Invalidate is called, and ActualWidth reads it. Offset
 * places the run inside its parent, and the screen conversions add or subtract it. Partial widths
 * format a fresh prefix of the text on each call.
 */
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Text.Controls.Framework.Converters;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.Controls.Views;
using SyreVan.Text.ObjectModel;
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FontStyle = SyreVan.Text.ObjectModel.FontStyle;
using TextAlignment = System.Windows.TextAlignment;
using TextDecoration = SyreVan.Text.ObjectModel.TextDecoration;

namespace SyreVan.Text.Controls.Views
{
    public class TextRunView : ITextRunView
    {
        // public

        public SyreVan.Text.Controls.ViewModels.TextRunViewModel ViewModel { get; }

        // internal

        internal string MisspelledText { get; set; }

        internal SyreVan.Common.Rect Offset { get; set; }

        internal ISymbolRunView Parent { get; }

        public PlatformFormattedText FormattedText { get; private set; }

        /// <summary>
        /// The width of one space in the run's style, recomputed on every read.
        /// </summary>
        public double HighlightMargin => GetFormattedText(Parent, ViewModel.TextStyle, " ").WidthIncludingTrailingWhitespace;

        internal TextRunView(
            ISymbolRunView parent,
            SyreVan.Text.Controls.ViewModels.TextRunViewModel viewModel)
        {
            // Either argument null throws without a parameter name.
            if (parent == null || viewModel == null)
            {
                throw new ArgumentNullException();
            }

            Parent = parent;
            ViewModel = viewModel;
        }

        public void Invalidate()
        {
            // Formats the whole text; call again after the text or style changes.
            FormattedText = GetFormattedText(ViewModel, ViewModel.Text.Length);
        }

        public static PlatformFormattedText GetFormattedText(FrameworkElement element, ObjectModel.TextStyle textStyle, string text)
        {
            // Family, size and foreground come from the element's inherited TextBlock values,
            // while style and weight come from textStyle. A foreground that is not a
            // SolidColorBrush makes the cast throw.
            return GetFormattedText(
                SyreVan.Drawing.ConversionExtensions.ToPlatformFlowDirection(element.FlowDirection),
                new PlatformTypeface(new Typeface(
                    TextBlock.GetFontFamily(element),
                    SyreVan.Text.Controls.Framework.Converters.FontStyleConverter.Convert(textStyle.FontStyle),
                    SyreVan.Text.Controls.Framework.Converters.FontWeightConverter.Convert(textStyle.FontWeight),
                    FontStretches.Normal)),
                TextBlock.GetFontSize(element),
                new PlatformSolidColorBrush((SolidColorBrush)TextBlock.GetForeground(element)),
                textStyle,
                text);
        }

        /// <summary>
        /// The parent must be a FrameworkElement, or the cast throws InvalidCastException.
        /// </summary>
        private static PlatformFormattedText GetFormattedText(ISymbolRunView element, ObjectModel.TextStyle textStyle, string text)
            => GetFormattedText((FrameworkElement)element, textStyle, text);

        public static PlatformFormattedText GetFormattedText(PlatformFlowDirection flowDirection, PlatformTypeface typeFace, double fontSize, PlatformSolidColorBrush brush, SyreVan.Text.ObjectModel.TextStyle textStyle, string text)
        {
            // Null, empty or a lone "\n" becomes one zero-width space, so there is always a
            // character to format; "a\n" is left as it is.
            if (string.IsNullOrEmpty(text) || text == "\n")
            {
                text = "\u200B";
            }

            PlatformFormattedText formattedText = PlatformFactory.CreateFormattedText(text, CultureInfo.CurrentUICulture, flowDirection, typeFace, fontSize, brush);

            // Decoration is set only when the style has one, through the Views
            // ConversionExtensions mapping.
            if (textStyle.TextDecoration != null)
            {
                formattedText.SetTextDecoration(textStyle.TextDecoration.Value.ToPlatformTextDecoration());
            }

            return formattedText;
        }

        public PlatformFormattedText GetFormattedText(TextRunViewModel viewModel, int length)
        {
            // With text "abc", length 2 formats "ab", while length 5 or -1 formats null, which the
            // step above turns into the zero-width space.
            if (length < 0 || length > viewModel.Text.Length)
            {
                return TextRunView.GetFormattedText(Parent, viewModel.TextStyle, null);
            }

            string text = viewModel.Text.Substring(0, length);
            return TextRunView.GetFormattedText(Parent, viewModel.TextStyle, text);
        }

        double SyreVan.Text.Controls.ViewModels.ITextRunView.ActualWidth
            => FormattedText.WidthIncludingTrailingWhitespace;

        /// <summary>
        /// The height is the parent's, not the text's.
        /// </summary>
        double SyreVan.Text.Controls.ViewModels.ITextRunView.ActualHeight
            => Parent.ActualHeight;

        void SyreVan.Text.Controls.ViewModels.ITextRunView.BringCursorIntoView()
        {
            Parent.BringCursorIntoView(this);
        }

        SyreVan.Common.Point SyreVan.Text.Controls.ViewModels.ITextRunView.PointFromScreen(SyreVan.Common.Point point)
        {
            var p = Parent.PointFromScreen(point);
            // Removes the run's offset: a parent point at X 50 with Offset.X 40 gives 10 inside
            // the run.
            return new SyreVan.Common.Point(p.X - Offset.X, p.Y - Offset.Y);
        }

        SyreVan.Common.Point SyreVan.Text.Controls.ViewModels.ITextRunView.PointToScreen(SyreVan.Common.Point point)
        {
            // Adds the run's offset before asking the parent, so this reverses PointFromScreen.
            return Parent.PointToScreen(new SyreVan.Common.Point(point.X + Offset.X, point.Y + Offset.Y));
        }

        double SyreVan.Text.Controls.ViewModels.ITextRunView.GetWidthIncludingTrailingWhitespace(int length)
            => GetFormattedText(this.ViewModel, length).WidthIncludingTrailingWhitespace;
    }
}
