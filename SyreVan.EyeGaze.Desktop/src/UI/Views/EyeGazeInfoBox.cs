/*
 * Holds a nullable quality rating and a text value as dependency properties on the
 * positioning-guide base control, so both can be bound and styled; the shown code adds no drawing
 * or logic of its own.
 */
using System.Windows;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.UI.Views
{
    public class EyeGazeInfoBox : EyeGazePositioningGuideControlBase
    {
        /// <summary>
        /// Defaults to null, meaning no quality has been assigned.
        /// </summary>
        public static readonly DependencyProperty QualityProperty = DependencyProperty.Register(
            "Quality", typeof(MonitorInfoQuality?), typeof(EyeGazeInfoBox), new PropertyMetadata(null));

        public MonitorInfoQuality? Quality
        {
            get { return (MonitorInfoQuality?)GetValue(QualityProperty); }
            set { SetValue(QualityProperty, value); }
        }

        /// <summary>
        /// Shows a dash until a value is set.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(EyeGazeInfoBox), new PropertyMetadata("-"));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
