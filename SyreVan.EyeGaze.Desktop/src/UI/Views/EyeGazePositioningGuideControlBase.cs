/*
 * Abstract WPF control base that adds a bool dependency property, UsePositioningGuideStyle,
 * defaulting to true and registered with AffectsRender, so any change invalidates rendering of
 * derived controls.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyreVan.EyeGaze.Desktop.UI.Views
{
    public abstract class EyeGazePositioningGuideControlBase : Control
    {
        /// <summary>
        /// Identifies the <see cref="UsePositioningGuideStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty UsePositioningGuideStyleProperty =
            DependencyProperty.Register(
                nameof(UsePositioningGuideStyle),
                typeof(bool),
                typeof(EyeGazePositioningGuideControlBase),
                new FrameworkPropertyMetadata(
                    true,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public bool UsePositioningGuideStyle 
        {
            // The CLR wrapper only forwards to GetValue and SetValue on the registered property.
            get => (bool)GetValue(UsePositioningGuideStyleProperty);
            set => SetValue(UsePositioningGuideStyleProperty, value);
        }
    }
}
