/*
 * Holds the view state for one eye-gaze calibration target: what to draw (a gif path or a symbol),
 * its colours, its pixel size and the WPF transforms that animate it. The constructor picks the
 * gif set and size from the settings or the overrides. After that, setting State swaps the
 * displayed gif and its repeat mode. FlipTarget, ShakeTarget and Fixate all animate the shared
 * scale and rotation transforms, so Fixate must interrupt its own earlier run and keep the current
 * flip sign. Changes reach bindings through NotifyOfPropertyChange.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.Symbols;
using SyreVan.UI;
using Color = SyreVan.Common.Color;

namespace SyreVan.EyeGaze.Desktop.UI.ViewModels
{
    public partial class EyeGazeCalibrationTargetViewModel : ViewModelBase
    {
        /// <summary>
        /// Duration of the flip, shake and shake-reset animations; Fixate takes its duration from
        /// the caller instead.
        /// </summary>
        private static readonly TimeSpan _animationTime = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// The target size defined by the settings
        /// </summary>
        private readonly EyeGazeCalibrationTargetSize _calibrationTargetSize;

        /// <summary>
        /// Gif image for target when moving
        /// </summary>
        public string MovingGifImage { get; private set; }

        /// <summary>
        /// Gif image for target when not moving
        /// </summary>
        public string StationaryGifImage { get; private set; }

        /// <summary>
        /// Gif image for when target has a special animation (e.g. success)
        /// </summary>
        public string ChangedTargetGifImage { get; private set; }

        /// <summary>
        /// Whether the target has a changing animation
        /// </summary>
        public bool HasChangingAnimation => !String.IsNullOrEmpty(ChangedTargetGifImage);

        /// <summary>
        /// The fill colour for the target
        /// </summary>
        public Color TargetFill { get; }

        /// <summary>
        /// The central fill colour for the target
        /// </summary>
        public Color TargetCentre { get; }

        /// <summary>
        /// The target transform
        /// </summary>
        public TransformGroup TargetTransform { get; }

        /// <summary>
        /// The translation transform
        /// </summary>
        public TransformGroup TranslationTransform { get; }

        /// <summary>
        /// The calibration display type to use
        /// </summary>
        public EyeGazeCalibrationDisplay DisplayType { get; }

        /// <summary>
        /// The matrix is the only child of TranslationTransform, kept apart from the rotation and
        /// scale that make up TargetTransform.
        /// </summary>
        private readonly ScaleTransform _scale;
        public MatrixTransform _matrix;
        private readonly RotateTransform _rotation;
        /// <summary>
        /// Set at the start of Fixate and cleared when its ScaleY animation completes; while true,
        /// the next Fixate must freeze the running scale before starting over.
        /// </summary>
        private bool _isFixationAnimation;
        private object _targetContent;
        private bool _isShown;
        private ISymbol _targetSymbol;
        private CalibrationTargetState _state;
        private string _gifRepeatBehaviour;
        private double _targetSize;
        private bool _flipTarget;

        public EyeGazeCalibrationTargetViewModel(
            IEyeGazeSettings settings,
            bool isShown = true,
            EyeGazeCalibrationDisplay? displayTypeOverride = null,
            EyeGazeCalibrationTargetSize? targetSizeOverride = null)
        {
            // Store settings
            GifRepeatBehaviour = "Forever";
            TargetFill = settings.CalibrationTargetColour;
            TargetCentre = settings.CalibrationBackgroundColour;
            // Assigning TargetSymbol runs GetTargetSize before DisplayType and the size setting
            // are stored; the size is recomputed once they are.
            TargetContent = TargetSymbol = null;
            IsShown = isShown;
            DisplayType = displayTypeOverride ?? settings.CalibrationDisplay;
            _calibrationTargetSize = targetSizeOverride ?? settings.CalibrationTargetSize;
            // GetTargetSize multiplies the display's base size by the size setting's integer value
            // plus one, e.g. Bird (base 65) with a setting of value 1 gives 2 × 65 = 130.
            TargetSize = GetTargetSize(_calibrationTargetSize);

            switch (DisplayType)
            {
                // Balloon uses one hover gif for both stationary and moving, plus a pop gif for
                // Changing; it is the only case that sets ChangedTargetGifImage, so
                // HasChangingAnimation is true only here.
                case EyeGazeCalibrationDisplay.Balloon:
                    ChangedTargetGifImage = "../Resources/balloonPop.gif";
                    TargetContent = StationaryGifImage = MovingGifImage = "../Resources/balloonPinkHover.gif";
                    break;

                case EyeGazeCalibrationDisplay.Bird:
                    MovingGifImage = "../Resources/birdSide.gif";
                    TargetContent = StationaryGifImage = "../Resources/birdFront.gif";
                    break;

                // Symbol sets no gifs; its TargetSymbol setter recomputes TargetSize with base 50
                // if settings return a symbol, or 30 if null. Dot, Custom and any other type leave
                // every gif path and TargetContent null.
                case EyeGazeCalibrationDisplay.Symbol:
                    TargetSymbol = settings.GetCustomCalibrationTarget();
                    break;
            }

            // create the transforms
            _scale = new ScaleTransform();
            _matrix = new MatrixTransform();
            _rotation = new RotateTransform();

            // create the callibration target transform
            TargetTransform = new TransformGroup();
            // Rotation is added before scale, so the shake rotation and the flip or fixation scale
            // are applied in that order.
            TargetTransform.Children.Add(_rotation);
            TargetTransform.Children.Add(_scale);

            // create translation transform
            TranslationTransform = new TransformGroup();
            TranslationTransform.Children.Add(_matrix);
        }

        private int GetTargetSize(EyeGazeCalibrationTargetSize modifier) => ((int)modifier + 1) * GetBaseSize(DisplayType, TargetSymbol != null);

        public object TargetContent
        {
            get { return _targetContent; }
            set
            {
                _targetContent = value;
                NotifyOfPropertyChange(nameof(TargetContent));
            }
        }

        public bool IsShown
        {
            get { return _isShown; }
            set
            {
                _isShown = value;
                NotifyOfPropertyChange(nameof(IsShown));
            }
        }

        public ISymbol TargetSymbol
        {
            get { return _targetSymbol; }
            set
            {
                _targetSymbol = value;
                NotifyOfPropertyChange(nameof(TargetSymbol));
                // Recomputed because the base size for Symbol depends on whether a symbol is
                // present.
                TargetSize = GetTargetSize(_calibrationTargetSize);
            }
        }

        /// <summary>
        /// The main calibration target state
        /// </summary>
        public CalibrationTargetState State 
        {
            get => _state;
            set
            {
                // Re-setting the same state returns early, so the current gif is not restarted.
                if (value == _state)
                {
                    return;
                }
                _state = value;
                HandleStateChanged(_state);
            }
        }

        /// <summary>
        /// For display types without gif paths, each case sets TargetContent to null; states not
        /// listed leave content and repeat mode unchanged.
        /// </summary>
        private void HandleStateChanged(CalibrationTargetState state)
        {
            switch (state)
            {
                case CalibrationTargetState.Stationary:
                    TargetContent = StationaryGifImage;
                    GifRepeatBehaviour = "Forever";
                    break;
                case CalibrationTargetState.Moving:
                    TargetContent = MovingGifImage;
                    GifRepeatBehaviour = "Forever";
                    break;
                case CalibrationTargetState.Changing:
                    TargetContent = ChangedTargetGifImage;
                    // The changing gif plays once while the others loop; both strings use the text
                    // form WPF's RepeatBehavior accepts.
                    GifRepeatBehaviour = "1x";
                    break;
            }
        }

        public string GifRepeatBehaviour
        {
            get => _gifRepeatBehaviour;
            set
            {
                _gifRepeatBehaviour = value;
                NotifyOfPropertyChange(nameof(GifRepeatBehaviour));
            }
        }

        public double TargetSize
        {
            get { return _targetSize; }
            set
            {
                _targetSize = value;
                NotifyOfPropertyChange(nameof(TargetSize));
            }
        }

        /// <summary>
        /// DependsOn raises CanvasOffset's change together with TargetSize. Half the size, negated
        /// (130 gives -65), shifts the target so its centre rather than its corner sits on its
        /// position.
        /// </summary>
        [DependsOn(nameof(EyeGazeCalibrationTargetViewModel.TargetSize))]
        public double CanvasOffset => TargetSize * -0.5;

        public bool FlipTarget
        {
            get => _flipTarget;
            set
            {
                if (value == _flipTarget)
                {
                    return;
                }

                _flipTarget = value;

                // Only ScaleX is animated, mirroring the target horizontally from the current
                // value over 250 ms.
                AnimationHelper.Animate(
                    _scale,
                    ScaleTransform.ScaleXProperty,
                    _scale.ScaleX,
                    _flipTarget ? -1 : 1,
                    _animationTime,
                    null,
                    AnimationHelper.PowerEasy);
            }
        }

        /// <summary>
        /// Each half-swing's completion callback calls ShakeTarget again, so the shake loops until
        /// continueShaking returns false.
        /// </summary>
        public void ShakeTarget(Func<bool> continueShaking)
        {
            // The condition is checked only between half-swings, so stopping takes effect after
            // the current swing; the angle then eases back to 0 with no callback, ending the loop.
            if (!continueShaking())
            {
                AnimationHelper.Animate(
                _rotation,
                RotateTransform.AngleProperty,
                _rotation.Angle,
                0,
                _animationTime,
                null,
                null);
                return;
            }

            AnimationHelper.Animate(
                _rotation,
                RotateTransform.AngleProperty,
                _rotation.Angle,
                _rotation.Angle == 25 ? -25 : 25,
                _animationTime,
                () => ShakeTarget(continueShaking),
                null);
        }

        public void Fixate(bool fixate, int fixationTime)
        {
            // Clearing an animation with BeginAnimation(null) would snap the scale back to its
            // base value, so the animated values are read first and written back, letting the new
            // animation start where the old one stopped.
            if (_isFixationAnimation)
            {
                // If animation is currently fixating, store the current value and apply to explicit property.
                var x = _scale.ScaleX;
                var y = _scale.ScaleY;

                // Stop the animation.
                _scale.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                _scale.BeginAnimation(ScaleTransform.ScaleYProperty, null);

                // Memorize the current ScaleX + ScaleY during the animation
                _scale.ScaleX = x;
                _scale.ScaleY = y;
            }

            _isFixationAnimation = true;

            var fixationScale = fixate ? 0.3 : 1;
            // ScaleX keeps the flip sign, e.g. fixating while flipped targets -0.3 and releasing
            // targets -1.
            fixationScale = FlipTarget ? -fixationScale : fixationScale;

            AnimationHelper.Animate(
                _scale,
                ScaleTransform.ScaleXProperty,
                _scale.ScaleX,
                fixationScale,
                TimeSpan.FromMilliseconds(fixationTime),
                null,
                AnimationHelper.PowerEasy);

            // ScaleY is never negated; both animations share one duration, so only this one clears
            // the fixation flag.
            AnimationHelper.Animate(
                _scale,
                ScaleTransform.ScaleYProperty,
                _scale.ScaleY,
                fixate ? 0.3 : 1,
                TimeSpan.FromMilliseconds(fixationTime),
                () => _isFixationAnimation = false,
                AnimationHelper.PowerEasy);
        }

        /// <summary>
        /// hasImage matters only for Symbol, falling back to 30 when no symbol is set.
        /// </summary>
        private static int GetBaseSize(EyeGazeCalibrationDisplay displayType, bool hasImage = true)
        {
            switch (displayType)
            {
                case EyeGazeCalibrationDisplay.Dot:
                    return 30;
                case EyeGazeCalibrationDisplay.Balloon:
                    return 50;
                case EyeGazeCalibrationDisplay.Bird:
                    return 65;
                case EyeGazeCalibrationDisplay.Symbol:
                    if (!hasImage)
                    {
                        return 30;
                    }
                    return 50;
                case EyeGazeCalibrationDisplay.Custom:
                    return 50;
                default:
                    return 30;
            }
        }
    }
}
