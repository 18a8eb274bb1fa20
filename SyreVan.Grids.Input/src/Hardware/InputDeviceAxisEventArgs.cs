using System;
using System.Linq;
using SyreVan.Grids.Input.Hardware;


namespace SyreVan.Grids.Input.Hardware
{
    /// <summary>
    /// Represents the axis event args that can be sent from an InputDevice
    /// </summary>
    public class InputDeviceAxisEventArgs : InputEventArgs
    {
        private readonly double _x;
        private readonly double _y;

        /// <summary>
        /// Gets the X axis value
        /// </summary>
        public double X { get { return _x; } }

        /// <summary>
        /// Gets the Y axis value
        /// </summary>
        public double Y { get { return _y; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="InputDeviceAxisEventArgs"/> class
        /// </summary>
        /// <param name="x">The X axis value</param>
        /// <param name="y">The Y axis value</param>
        /// <param name="timestamp">The timestamp of the reading</param>
        public InputDeviceAxisEventArgs(double x, double y, DateTime timestamp) : base(timestamp)
        {
            _x = x;
            _y = y;
        }
    }
}
