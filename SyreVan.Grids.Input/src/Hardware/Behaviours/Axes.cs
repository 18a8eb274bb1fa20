using System;
using SyreVan.Grids.Input.Hardware;


namespace SyreVan.Grids.Input.Hardware.Behaviours
{
    /// <summary>
    /// Provides two-dimensional analogue axis input
    /// </summary>
    public class Axes : IAxes
    {
        /// <summary>
        /// Occurs when the pointer position changes
        /// </summary>
        public event EventHandler<InputDeviceAxisEventArgs> PositionChanged;

        /// <summary>
        /// Invokes the PositionChanged event
        /// </summary>
        /// <param name="x">The X axis value</param>
        /// <param name="y">The Y axis value</param>
        /// <param name="timestamp">The timestamp of the reading</param>
        public void OnPositionChanged(double x, double y, DateTime timestamp)
        {
            PositionChanged?.Invoke(this, new InputDeviceAxisEventArgs(x, y, timestamp));
        }
    }
}
