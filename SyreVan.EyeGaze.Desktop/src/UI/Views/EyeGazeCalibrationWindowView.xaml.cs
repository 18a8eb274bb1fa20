/*
 * Shows calibration full-screen on the primary monitor and turns user input into calibration
 * steps. The constructor sizes the window from the eye-gaze device factory's primary monitor
 * bounds and then raises the static OnCreated event. Calibration starts only once an
 * EyeGazeCalibrationWindowViewModel arrives as DataContext. After that, touch and key releases
 * advance the view model and Escape cancels.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SyreVan.EyeGaze.Desktop.UI.ViewModels;
using SyreVan.EyeGaze.Device;
using SyreVan.Services;
using SyreVan.UI;

namespace SyreVan.EyeGaze.Desktop.UI.Views
{
    /// <summary>
    /// Interaction logic for EyeGazeCalibrationWindowView.xaml
    /// </summary>
    public partial class EyeGazeCalibrationWindowView : Window
    {
        private EyeGazeCalibrationWindowViewModel _viewModel;

        public EyeGazeCalibrationWindowView()
        {
            InitializeComponent();

            DataContextChanged += HandleDataContextChanged;

            var positionBounds = DpiHelper.AdjustRectInverse(ServiceContainer.GlobalInstance
                .GetService<IEyeGazeDeviceFactory>().PrimaryMonitorBounds);
            Top = positionBounds.Y;
            Left = positionBounds.X;
            Width = positionBounds.Width;
            Height = positionBounds.Height;

            // Raised only after position and size are set, so handlers see the final geometry;
            // because the event is static, subscribers hear about every instance.
            OnCreated?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnTouchUp(TouchEventArgs args)
        {
            _viewModel?.KeyDown();
            base.OnTouchUp(args);
        }

        protected override void OnKeyUp(KeyEventArgs args)
        {
            // Escape with no view model falls to the else branch, where the null-conditional call
            // does nothing.
            if (args.Key == Key.Escape && _viewModel != null)
            {
                _viewModel.CancelCalibration();
            }
            else
            {
                _viewModel?.KeyDown();
            }

            base.OnKeyUp(args);
        }

        private void HandleDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _viewModel = e.NewValue as EyeGazeCalibrationWindowViewModel;
            if (_viewModel != null)
            {
                // The window callback is set before StartCalibration so calibration can reach its
                // container from the start; any other DataContext type leaves _viewModel null and
                // input is ignored.
                _viewModel.GetContainer = () => this;
                _viewModel.StartCalibration();
            }
        }

        public static event EventHandler OnCreated;
    }
}
