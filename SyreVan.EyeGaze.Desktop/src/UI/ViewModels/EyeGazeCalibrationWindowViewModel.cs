using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.UI;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Color = SyreVan.Common.Color;
using Colors = SyreVan.Common.Colors;
using Int32Rect = SyreVan.Common.Int32Rect;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Vector = System.Windows.Vector;

namespace SyreVan.EyeGaze.Desktop.UI.ViewModels
{
    /// <summary>
    /// The view model for the new calibration window
    /// </summary>
    public class EyeGazeCalibrationWindowViewModel : ClosableViewModelBase, IScreenBounds
    {
        #region Fields
        /// <summary>
        /// The animation object
        /// </summary>
        private MatrixAnimationUsingPath _matrixAnimation;

        /// <summary>
        /// The current display type
        /// </summary>
        private readonly EyeGazeCalibrationDisplay _displayType;

        /// <summary>
        /// The calibrator doing the work
        /// </summary>
        private readonly IClientControlledCalibrator _calibrator;

        /// <summary>
        /// The eyegaze device settings
        /// </summary>
        private readonly IEyeGazeSettings _settings;

        /// <summary>
        /// Holds the info about the last calibration id one will be performed
        /// </summary>
        private readonly LastCalibrationInfo _lastCalibrationInfo;

        /// <summary>
        /// Current position in the mvp
        /// </summary>
        private Point _currentPosition;

        /// <summary>
        /// Are we currently doing path animation
        /// </summary>
        private bool _isPathAnimation;

        /// <summary>
        /// Are we currently doing target changing animation
        /// </summary>
        private bool _isTargetChangingAnimation;

        /// <summary>
        /// Recalibration points
        /// </summary>
        private IEnumerable<CalibrationPointResult> _recalibrationPoints;

        /// <summary>
        /// Screen bounds
        /// </summary>
        private readonly Int32Rect _bounds;

        /// <summary>
        /// The result of the calibration
        /// </summary>
        private CalibrationResult _result;

        /// <summary>
        /// True until the first target has been shown
        /// </summary>
        private bool _firstTarget = true;

        /// <summary>
        /// Accept warning was triggered
        /// </summary>
        private bool _acceptWarning;

        /// <summary>
        /// True if the target is currently in a fixated state
        /// </summary>
        private bool _targetFixated;



        #endregion // Fields

        #region Properties

        /// <summary>
        /// The view model for the calibration target
        /// </summary>
        public EyeGazeCalibrationTargetViewModel EyeGazeCalibrationTargetViewModel { get; }

        /// <summary>
        /// Gets the container element
        /// </summary>
        public Func<FrameworkElement> GetContainer { get; set; }

        /// <summary>
        /// The bounds of the monitor being calibrated on
        /// </summary>
        public SyreVan.Common.Rect ScreenBounds { get; set; }

        /// <summary>
        /// The window bounds required by IScreenBounds
        /// </summary>
        public Rect WindowBounds => new Rect(ScreenBounds.X, ScreenBounds.Y, ScreenBounds.Width, ScreenBounds.Height);

        /// <summary>
        /// Sound for the moving target animation
        /// </summary>
        public SoundPlayer TargetMovingSound { get; private set; }

        /// <summary>
        /// Sound for the target changing animation
        /// </summary>
        public SoundPlayer TargetChangingSound { get; private set; }

        /// <summary>
        /// The background colour
        /// </summary>
        public Color Background { get; private set; }

        /// <summary>
        /// True if the background colour is 'light ish'
        /// </summary>
        private bool IsLightBackground
        {
            get
            {
                Color.RGBtoHSL(Background.R, Background.G, Background.B, out _, out _, out var luminence);
                return luminence > .5;
            }
        }

        /// <summary>
        /// The foreground colour depending on the background colour
        /// </summary>
        public Color Foreground => IsLightBackground ? Colors.Black : Colors.White;

        /// <summary>
        /// Bubbles are faded depending uf the background colour
        /// </summary>
        public double Opacity => IsLightBackground ? 0.1 : 0.15;

        #endregion // Properties

        #region Constructor / Initialization

        /// <summary>
        /// Initializes a new instance of the EyeGazeCalibrationWindowViewModel class.
        /// </summary>
        public EyeGazeCalibrationWindowViewModel(
            IEyeGazeCamera camera,
            IClientControlledCalibrator calibrator,
            IEyeGazeSettings settings,
            IEnumerable<CalibrationPointResult> recalibrationPoints, 
            LastCalibrationInfo lastCalibrationInfo)
        {
            if (settings.CalibrationDisplay == EyeGazeCalibrationDisplay.Manufacturer)
                throw new ArgumentException("Should not be creating a custom calibration window for a manufacturer calibration type");
            _calibrator = calibrator;
            _settings = settings;
            _displayType = settings.CalibrationDisplay;
            _recalibrationPoints = recalibrationPoints;
            _lastCalibrationInfo = lastCalibrationInfo;
            Background = settings.CalibrationBackgroundColour;

            EyeGazeCalibrationTargetViewModel = AddDisposable(new EyeGazeCalibrationTargetViewModel(_settings, false));
            _bounds = ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().PrimaryMonitorBounds;

            switch (_displayType)
            {
                case EyeGazeCalibrationDisplay.Balloons:
                    {
                        var popUri = "pack://application:,,,/SyreVan.EyeGaze.Desktop;component/UI/Resources/pop.wav";
                        TargetChangingSound = AddDisposable(new SoundPlayer(AddDisposable(Application.GetResourceStream(new Uri(popUri)).Stream)));
                    }
                    break;
                case EyeGazeCalibrationDisplay.BlueBird:
                    {
                        var soundUri = "pack://application:,,,/SyreVan.EyeGaze.Desktop;component/UI/Resources/birdFlying.wav";
                        TargetMovingSound = AddDisposable(new SoundPlayer(AddDisposable(Application.GetResourceStream(new Uri(soundUri)).Stream)));
                    }
                    break;
            }
            AddDisposableEventHandler<EventHandler<TargetChangedEventArgs>>(
                handler => _calibrator.TargetChanged += handler,
                handler => _calibrator.TargetChanged -= handler,
                HandleTargetChanged);
            AddDisposableEventHandler<EventHandler<TargetStateChangedEventArgs>>(
                handler => _calibrator.TargetStateChanged += handler,
                handler => _calibrator.TargetStateChanged -= handler,
                HandleTargetStateChanged);
            AddDisposableEventHandler<EventHandler<CalibrationResult>>(
                handler => _calibrator.CalibrationResultReceived += handler,
                handler => _calibrator.CalibrationResultReceived -= handler,
                OnCalibrationResultReceived);
            AddDisposableEventHandler<EventHandler<ValueEventArgs<EyeGazeDeviceStatus>>>(
                handler => camera.ConnectionStatusChanged += handler,
                handler => camera.ConnectionStatusChanged -= handler,
                OnConnectionStatusChanged);
        }

        /// <summary>
        /// Checks if device is disconnected
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The event args with a flag indicating connect state</param>
        private void OnConnectionStatusChanged(object sender, ValueEventArgs<EyeGazeDeviceStatus> args)
        {
            if (args.Value != EyeGazeDeviceStatus.Connected)
            {
                CancelCalibration();
            }
        }

        #endregion // Constructor / Initialization

        #region Properties
        /// <summary>
        /// Must be defined in local scope as protected member of a different class (Animation.IsAnimatingProperty)
        /// was deemed unacceptable
        /// </summary>
        private Func<bool> IsAnimatingFunc => () => _isPathAnimation || _isTargetChangingAnimation;
        #endregion
        
        #region Event Handlers

        public void StartCalibration()
        {
            _lastCalibrationInfo?.StartColletingData();
            _calibrator.ClientControlledCalibration(_settings, IsAnimatingFunc, _recalibrationPoints);
        }

        public void KeyDown()
        {
            if (IsAnimatingFunc()) return;
            _calibrator.KeyPressed();
        }

        /// <summary>
        /// Sets the dialog result and closes
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public CalibrationResult Result
        {
            get => _result;
            private set
            {
                if (_result == CalibrationResult.None)
                {
                    _result = value;

                    //Stop collecting calibration data
                    _lastCalibrationInfo?.StopColletingData();
                    
                    ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => RequestCloseWindow(), false);
                }
            }
        }

        /// <summary>
        /// New target has arrived, calibration has started
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The event args containing the target position</param>
        private void HandleTargetChanged(object sender, TargetChangedEventArgs args)
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(
                () =>
                {
                    // Compute our initial position
                    var nextPosition = new Point(
                        args.PointPosition.X * DpiHelper.InverseXRatio,
                        args.PointPosition.Y * DpiHelper.InverseYRatio);

                    // no change from old point to the new point
                    if (_currentPosition == nextPosition && !_firstTarget) return;

                    EyeGazeCalibrationTargetViewModel.IsShown = true;

                    if (EyeGazeCalibrationTargetViewModel.HasChangingAnimation && !_firstTarget)
                    {
                        _isTargetChangingAnimation = true;
                        EyeGazeCalibrationTargetViewModel.State = CalibrationTargetState.Changing;
                        TargetFixated = false;
                        TargetChangingSound?.Play();
                        System.Threading.Tasks.Task.Delay(EyeGazeCalibrationTargetViewModel.GetTargetChangingTrasitionTime(_settings))
                        .ContinueWith(
                            t =>
                            {
                                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(
                                    () =>
                                    {
                                        MoveToNextPosition(nextPosition);
                                        _isTargetChangingAnimation = false;
                                    }, false);
                            });
                    }
                    else
                    {
                        if (_firstTarget)
                        {
                            var startPoint =
                                new[] { _bounds.TopLeft, _bounds.TopRight, _bounds.BottomLeft, _bounds.BottomRight }
                                    .OrderByDescending(p =>
                                            MathEx.DistanceSqrd(p.X, args.PointPosition.X, p.Y, args.PointPosition.Y))
                                    .First();

                            _currentPosition = new Point(startPoint.X * DpiHelper.InverseXRatio, startPoint.Y * DpiHelper.InverseYRatio);
                        }

                        _firstTarget = false;
                        MoveToNextPosition(nextPosition);
                    }
                }, true);
        }

        /// <summary>
        /// Move to the next target position
        /// </summary>
        /// <param name="nextPosition">The next position</param>
        private void MoveToNextPosition(Point nextPosition)
        {
            if (_displayType == EyeGazeCalibrationDisplay.Balloons)
            {
                // don't wait for the target section, try to hide it behind the screen
                _currentPosition = new Point(nextPosition.X, ScreenBounds.Height + EyeGazeCalibrationTargetViewModel.TargetSize);
            }
            AnimationPath(_currentPosition, nextPosition);
            _currentPosition = nextPosition;
            
            AcceptWarning = TargetFixated = false;
        }
        
        /// <summary>
        /// Handles the target state changes
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The event args</param>
        private void HandleTargetStateChanged(object sender, TargetStateChangedEventArgs args)
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                {
                    TargetFixated = args.Fixated;
                    AcceptWarning = args.Warning;
                }, true);
        }

        /// <summary>
        /// Checks for a calibration result
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="result">The calibration result</param>
        private void OnCalibrationResultReceived(object sender, CalibrationResult result)
        {
            Result = result;
        }

        public bool AcceptWarning
        {
            get => _acceptWarning;
            set
            {
                if (_acceptWarning == value) return;
                _acceptWarning = value;
                if (_acceptWarning)
                {
                    EyeGazeCalibrationTargetViewModel.ShakeTarget(() => AcceptWarning);
                }
            }
        }

        public bool TargetFixated
        {
            get => _targetFixated;
            set
            {
                if (_targetFixated == value) return;
                _targetFixated = value;
                EyeGazeCalibrationTargetViewModel.Fixate(_targetFixated, _calibrator.FixationTime);
            }
        }




        /// <summary>
        /// Do the animation
        /// </summary>
        /// <param name="startPoint">The start of the animation</param>
        /// <param name="destination">The end of the animation</param>
        private void AnimationPath(Point startPoint, Point destination)
        {
            if (startPoint == destination || this._isPathAnimation)
                return;

            GetContainer().RegisterName("MatrixTransform", EyeGazeCalibrationTargetViewModel._matrix);

            PathSegment lastPathSegment = null;
            if (_displayType == EyeGazeCalibrationDisplay.BlueBird)
            {
                // Define a Bezier curve as the path, for some interest
                var pbSegment = new PolyBezierSegment();

                //Use a random number generator seeded from the current time
                var rand = new Random(DateTime.Now.Millisecond);

                // Get a vector parallel to the lane
                var vector = destination - startPoint;
                var lineLength = Math.Sqrt((vector.X * vector.X) + (vector.Y * vector.Y));

                // Get a vector perpendicular to the lane (in the right direction)
                var perpVector = new Vector(vector.Y, -vector.X);
                perpVector.Normalize();

                for (int i = 1; i < 3; ++i)
                {
                    // Pick a point along the lane
                    Point point = startPoint + ((vector / 4) * i);

                    //... and point it in a direction away from the line 
                    double thisHump = lineLength / 4;
                    var randomMultipler = (rand.NextDouble() * thisHump) + thisHump;
                    randomMultipler = rand.NextDouble() > 0.5 ? randomMultipler : -randomMultipler;
                    point = point + (perpVector * randomMultipler);

                    if (!WindowBounds.Contains(point))
                    {
                        point = point + (perpVector * (-randomMultipler * 2));
                        if (!WindowBounds.Contains(point))
                        {
                            point = point + (perpVector * (randomMultipler));
                        }
                    }

                    pbSegment.Points.Add(point);
                }

                // Rotate the target to face the way it is moving
                EyeGazeCalibrationTargetViewModel.FlipTarget = ((vector.X) < 0);

                // Make sure the last point is in the right place
                pbSegment.Points.Add(destination);

                lastPathSegment = pbSegment;
            }
            else
            {
                // Define a Line as the path for the other styles
                lastPathSegment = new LineSegment(destination, false);
            }

            // Create the path using the end point and the line or the bezier curve
            var pthGeom = new PathGeometry();
            pthGeom.Figures.Add(new PathFigure(startPoint, new List<PathSegment> { lastPathSegment }, false));

            pthGeom.Freeze();

            // Animate the target
            _matrixAnimation = new MatrixAnimationUsingPath
            {
                PathGeometry = pthGeom,
                Duration = _calibrator.GetTargetTransitionTime(_settings.CalibrationSpeed),
                DoesRotateWithTangent = false
            };
            _matrixAnimation.Completed += AnimationCompleted;
            _matrixAnimation.AccelerationRatio = 0.8;
            _matrixAnimation.DecelerationRatio = 0.2;
            Storyboard.SetTargetName(_matrixAnimation, "MatrixTransform");
            Storyboard.SetTargetProperty(_matrixAnimation, new PropertyPath(MatrixTransform.MatrixProperty));
            _isPathAnimation = true;
            EyeGazeCalibrationTargetViewModel.State = CalibrationTargetState.Moving;
            TargetMovingSound?.Play();
            var storyboard = new Storyboard();
            storyboard.Children.Add(_matrixAnimation);
            storyboard.Begin(GetContainer());
        }

        /// <summary>
        /// Handles the end of the animation
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        private void AnimationCompleted(object sender, EventArgs e)
        {
            EyeGazeCalibrationTargetViewModel.State = CalibrationTargetState.Stationary;
            _matrixAnimation.Completed -= AnimationCompleted;
            _isPathAnimation = false;
        }
        #endregion // Event Handlers

        #region Commands

        /// <summary>
        /// Command to cancel the calibration
        /// </summary>
        private ICommand _cancelCalibrationCommand;

        /// <summary>
        /// Gets the cancel calibration command.
        /// </summary>
        public ICommand CancelCalibrationCommand
        {
            get
            {
                return _cancelCalibrationCommand ?? (_cancelCalibrationCommand = new RelayCommand(o => CancelCalibration()));
            }
        }
        #endregion  // Commands

        public void CancelCalibration()
        {
            _calibrator.CancelCalibration();
        }
    }
}
