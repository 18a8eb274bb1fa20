/*
 * Declares a header control with no behaviour of its own. Its look comes from a default style
 * keyed to the type. It exposes header text, a text margin, a ribbon-style flag, back-button
 * enabled and visible flags and a back command as dependency properties for that style to bind.
 * The class's own code never reads these values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SyreVan.FluentUI.Controls
{
    public class MetroHeader : Control
    {
        static MetroHeader()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            //This style is defined in Themes/Generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MetroHeader), new FrameworkPropertyMetadata(typeof(MetroHeader)));
            // The header cannot take keyboard focus itself, and its default font is overridden for
            // this type only.
            FocusableProperty.OverrideMetadata(typeof(MetroHeader), new FrameworkPropertyMetadata(false));
            FontFamilyProperty.OverrideMetadata(typeof(MetroHeader), new FrameworkPropertyMetadata(new FontFamily("Segoe UI Semilight")));
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof (string), typeof (MetroHeader));

        /// <summary>
        /// The default margin is 5 on the left, 0 on top and right, and 10 at the bottom.
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register(
            "TextMargin", typeof (Thickness), typeof (MetroHeader), new PropertyMetadata(new Thickness(5,0,0,10)));

        public static readonly DependencyProperty UseRibbonStyleProperty = DependencyProperty.Register(
            "UseRibbonStyle", typeof (bool), typeof (MetroHeader));

        /// <summary>
        /// Defaults to true, while IsBackVisible and UseRibbonStyle default to false, so a back
        /// button starts enabled but hidden.
        /// </summary>
        public static readonly DependencyProperty IsBackEnabledProperty = DependencyProperty.Register(
            "IsBackEnabled", typeof (bool), typeof (MetroHeader), new PropertyMetadata(true));

        public static readonly DependencyProperty IsBackVisibleProperty = DependencyProperty.Register(
            "IsBackVisible", typeof (bool), typeof (MetroHeader));

        /// <summary>
        /// No default is set, so the command stays null until it is assigned.
        /// </summary>
        public static readonly DependencyProperty BackCommandProperty = DependencyProperty.Register(
                    "BackCommand", typeof(ICommand), typeof(MetroHeader));

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Thickness TextMargin
        {
            get { return (Thickness) GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value);}
        }

        public bool UseRibbonStyle
        {
            get { return (bool) GetValue(UseRibbonStyleProperty); }
            set { SetValue(UseRibbonStyleProperty, value); }
        }

        public bool IsBackEnabled
        {
            get { return (bool)GetValue(IsBackEnabledProperty); }
            set { SetValue(IsBackEnabledProperty, value); }
        }

        public bool IsBackVisible
        {
            get { return (bool)GetValue(IsBackVisibleProperty); }
            set { SetValue(IsBackVisibleProperty, value); }
        }

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }
    }
}
