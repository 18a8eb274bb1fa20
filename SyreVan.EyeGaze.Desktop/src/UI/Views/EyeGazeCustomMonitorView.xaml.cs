/*
 * Keeps an EyeGazeAutoMonitorViewModel's IsWindowFocused flag in step with whether this control is
 * in the visual tree: Loaded sets it true, Unloaded sets it false.
 */
using System.Windows;
using System.Windows.Controls;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.UI.Views
{
    /// <summary>
    /// Interaction logic for EyeGazeCustomMonitorView.xaml
    /// </summary>
    public partial class EyeGazeCustomMonitorView : UserControl
    {
        public EyeGazeCustomMonitorView()
        {
            InitializeComponent();

            Loaded += OnEyeGazeCustomMonitorViewLoaded;
            Unloaded += OnEyeGazeCustomMonitorViewUnloaded;
        }

        private void OnEyeGazeCustomMonitorViewLoaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of another type, or none, leaves the flag untouched; the type is
            // checked at each event, so a view model swapped in later is set by the next event.
            if (DataContext is EyeGazeAutoMonitorViewModel viewModel)
            {
                viewModel.IsWindowFocused = true;
            }
        }

        private void OnEyeGazeCustomMonitorViewUnloaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is EyeGazeAutoMonitorViewModel viewModel)
            {
                viewModel.IsWindowFocused = false;
            }
        }
    }
}
