using System.Windows;

namespace SyreVan.FluentUI.Controls
{
    public class MetroWindow : MahApps.Metro.Controls.MetroWindow
    {
        static MetroWindow()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            //This style is defined in Themes/Generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MetroWindow), new FrameworkPropertyMetadata(typeof(MetroWindow)));
        }
    }
}
