/*
 * Two indicator view models, left at index 0 and right at index 1, whose shown state, diameter and
 * centre are refreshed from each frame.
 */
namespace SyreVan.EyeGaze.Monitor
{
    using System.Collections.Generic;
    using Common;
    using ComponentModel;
    using Device;

    public class EyeGazeMonitorIndicatorViewModel : ViewModelBase
    {
        private Point _centre;
        private double _diameter;
        private bool _isShown;
        
        public EyeGazeMonitorIndicatorViewModel(Color color)
        {
            Color = color;
        }

        public Color Color { get; }

        /// <summary>
        /// Each setter raises a change notification even when the value is unchanged.
        /// </summary>
        public Point Centre { get => _centre; set { _centre = value; NotifyOfPropertyChange(); } }
        public double Diameter { get => _diameter; set { _diameter = value; NotifyOfPropertyChange(); } }
        public bool IsShown { get => _isShown; set { _isShown = value; NotifyOfPropertyChange(); } }
    }

    public class EyeGazeMonitorIndicatorPair : List<EyeGazeMonitorIndicatorViewModel>
    {
        public EyeGazeMonitorIndicatorPair(Color leftColor, Color rightColor)
        {
            Add(new EyeGazeMonitorIndicatorViewModel(leftColor));
            Add(new EyeGazeMonitorIndicatorViewModel(rightColor));
        }

        /// <summary>
        /// Relies on the order added in the constructor. The diameter and centre are copied even
        /// for an eye not found, and IsShown carries the found flag.
        /// </summary>
        public void Update(FrameEventArgs e)
        {
            this[0].IsShown = e.LeftEyeFound;
            this[0].Diameter = e.LeftEyeDiameter;
            this[0].Centre = new Point(e.NormalizedLeftEye.X, e.NormalizedLeftEye.Y);
            
            this[1].IsShown = e.RightEyeFound;
            this[1].Diameter = e.RightEyeDiameter;
            this[1].Centre = new Point(e.NormalizedRightEye.X, e.NormalizedRightEye.Y);
        }
    }
}
