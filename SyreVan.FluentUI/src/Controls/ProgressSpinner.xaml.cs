/*
 * Runs a spinner animation made of five storyboards defined in XAML. They play while the control
 * is visible and stop otherwise, and a visibility callback re-evaluates this on each change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SyreVan.FluentUI.Controls
{
    public partial class ProgressSpinner
    {
        static ProgressSpinner()
        {
            FocusableProperty.OverrideMetadata(typeof(ProgressSpinner), new FrameworkPropertyMetadata(false));
            WidthProperty.OverrideMetadata(typeof(ProgressSpinner), new FrameworkPropertyMetadata((double)25));
            HeightProperty.OverrideMetadata(typeof(ProgressSpinner), new FrameworkPropertyMetadata((double)25));
            // Defaults to a fixed blue brush. With Inherits false, the spinner does not pick up a
            // Foreground from its ancestors.
            ForegroundProperty.OverrideMetadata(
                typeof(ProgressSpinner),
                new FrameworkPropertyMetadata(
                    new SolidColorBrush(Color.FromRgb(43, 87, 154)))
                {
                    Inherits = false
                });
            VisibilityProperty.OverrideMetadata(typeof(ProgressSpinner), new FrameworkPropertyMetadata(VisibilityPropertyChanged));
        }

        private static void VisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ProgressSpinner)?.TriggerStoryboards();
        }

        private readonly List<Storyboard> _storyboards;

        public ProgressSpinner()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates canvas. Resources storyboard0 to
            // storyboard4 are looked up in canvas's resources.
            _storyboards = Enumerable.Range(0, 5).Select(i => (Storyboard)canvas.FindResource($"storyboard{i}")).ToList();
            TriggerStoryboards();
        }

        private void TriggerStoryboards() {
            if(Visibility == Visibility.Visible){
                foreach (var storyboard in _storyboards) {
                    // Begun as controllable so that Stop(this) can halt it later; a storyboard
                    // that is not controllable ignores Stop.
                    storyboard.Begin(this, true );
                }
            }
            else {
                foreach (var storyboard in _storyboards) {
                    storyboard.Stop(this);
                }
            }
        }
    }
}
