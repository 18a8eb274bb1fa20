using System;

namespace SyreVan.Grids.Input.Hardware
{
    /// <summary>
    /// Represents the base InputDevice event args
    /// </summary>
    public class InputEventArgs : EventArgs
    {
        private readonly DateTime _timestamp;

        /// <summary>
        /// Gets the timestamp for which the input occurred
        /// </summary>
        public DateTime Timestamp { get { return _timestamp; } }

        /// <summary>
        /// Gets or sets a value indicating whether the input should be handled or not
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets the <see cref="InputCancelReason"/> for which the input has been cancelled
        /// </summary>
        public InputCancelReason CancelReason { get; private set; }

        /// <summary>
        /// Populates the CancelReason property and automatically sets the Cancel property to true
        /// </summary>
        /// <param name="reason">The <see cref="InputCancelReason"/> that this input was cancelled for</param>
        public void SetCancelReason(InputCancelReason reason)
        {
            CancelReason = reason;
            Cancel = true;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InputEventArgs"/> class
        /// </summary>
        /// <param name="timestamp">The timestamp that this input occurred</param>
        public InputEventArgs(DateTime timestamp)
        {
            _timestamp = timestamp;
        }
    }
}
