/*
 * Hosts a single view model as the window's binding source and forwards the two button events to
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CrashReporting
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        CrashReportingViewModel _vm;

        public MainWindow()
        {
            // The view model is assigned before InitializeComponent, so the XAML bindings resolve
            // against it immediately.
            DataContext = _vm = new CrashReportingViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Event handler whose arguments are unused; all work happens in the view model.
        /// </summary>
        public void ShowCrashDumpFolder(object o, EventArgs _)
        {
            _vm.ShowCrashDumpFolder();
        }

        public void ShowPrivacyNotice(object sender, RoutedEventArgs e)
        {
            _vm.ShowPrivacyNotice();
        }
    }
}
