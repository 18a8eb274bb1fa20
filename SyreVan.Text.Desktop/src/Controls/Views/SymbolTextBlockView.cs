/*
 * Items control that lists a block's paragraphs and carries the block's wrapping mode and view
 * model. It takes its look from the theme style that the static constructor points to.
 */
using System.Windows;
using System.Windows.Controls;
using SyreVan.Text.Controls.ViewModels;

namespace SyreVan.Text.Controls.Views
{
    /// <summary>
    /// Shows a block of symbol text: one <see cref="ParagraphView"/> per paragraph of <see cref="SymbolText"/>, laid out
    /// by the style of Themes/Generic.xaml.
    /// </summary>
    public class SymbolTextBlockView : ItemsControl
    {
        /// <summary>
        /// The default is WrapWithOverflow. Inherits passes the value down to the paragraph views
        /// inside, and AffectsMeasure re-measures the layout when it changes.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register(nameof(TextWrapping), typeof(TextWrapping), typeof(SymbolTextBlockView),
                new FrameworkPropertyMetadata(TextWrapping.WrapWithOverflow, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Registered with no metadata, so it is null until set.
        /// </summary>
        public static readonly DependencyProperty SymbolTextProperty =
            DependencyProperty.Register(nameof(SymbolText), typeof(SymbolTextBlockViewModel), typeof(SymbolTextBlockView));

        static SymbolTextBlockView()
        {
            // Without this override, the control would use the ItemsControl style and not its own
            // theme style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SymbolTextBlockView), new FrameworkPropertyMetadata(typeof(SymbolTextBlockView)));
        }

        public TextWrapping TextWrapping
        {
            get => (TextWrapping)GetValue(TextWrappingProperty);
            set => SetValue(TextWrappingProperty, value);
        }

        public SymbolTextBlockViewModel SymbolText
        {
            get => (SymbolTextBlockViewModel)GetValue(SymbolTextProperty);
            set => SetValue(SymbolTextProperty, value);
        }
    }
}
