using System.Windows;
using System.Windows.Controls;

namespace SyreVan.FluentUI.Controls
{
    public class FormFooter : Control
    {
        static FormFooter()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            //This style is defined in Themes/Generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FormFooter), new FrameworkPropertyMetadata(typeof(FormFooter)));
            FocusableProperty.OverrideMetadata(typeof(FormFooter), new FrameworkPropertyMetadata(false));
        }
    }
}
