using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.FluentUI.Utils;

namespace SyreVan.FluentUI.Controls
{
    public class OnScreenKeyboardButton : Button
    {
        private static ICommand _showKeyboardCommand;

        static OnScreenKeyboardButton()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            //This style is defined in Themes/Generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OnScreenKeyboardButton), new FrameworkPropertyMetadata(typeof(OnScreenKeyboardButton)));
            HorizontalAlignmentProperty.OverrideMetadata(typeof(OnScreenKeyboardButton), new FrameworkPropertyMetadata(HorizontalAlignment.Left));
            FocusableProperty.OverrideMetadata(typeof(OnScreenKeyboardButton), new FrameworkPropertyMetadata(false));
        }

        /// <summary>
        /// Convenience property used to show the desktop on-screen keyboard.
        /// Microsoft have not exposed any method of invoking the virtual keyboard programatticaly on the desktopso
        /// this command invokes the TabTip process which opens the correct on-screen keyboard for the host OS
        /// </summary>
        public static ICommand ShowKeyboardCommand
        {
            get
            {
                return _showKeyboardCommand
                       ?? (_showKeyboardCommand =
                           new RelayCommand(o => OnScreenKeyboardHelper.OpenOnScreenKeyboard()));
            }
        }
    }
}
