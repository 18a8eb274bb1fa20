/*
 * Carries one frame of eye tracker output. The timestamp, cancellation token, gaze-found flag and
 * gaze point are fixed at construction. Raw gaze, per-eye detection, normalized eye positions,
 * distance and eye diameters are filled in afterwards through settable properties.
 */
using System;
using System.Threading;
using SyreVan.Common;

namespace SyreVan.EyeGaze.Device
{
    public class FrameEventArgs : EventArgs
    {
        public FrameEventArgs(DateTime timeStamp, CancellationToken cancellationToken, bool gazeFound = false,
                              Point gazePoint = default(Point))
        {
            TimeStamp = timeStamp;
            CancellationToken = cancellationToken;
            GazeFound = gazeFound;
            // When no gaze point is passed, GazePoint holds the default Point, so callers should
            // check GazeFound before using it.
            GazePoint = gazePoint;
        }

        public DateTime TimeStamp { get; }

        /// <summary>
        /// A CancellationToken that's set to Cancelled when the camera device is disconnected.
        /// </summary>
        public CancellationToken CancellationToken { get; }
        public bool GazeFound { get; }
        public Point GazePoint { get; }

        /// <summary>
        /// Stays null unless a raw point is assigned after construction.
        /// </summary>
        public Point? RawGazePoint { get; set; }

        public bool LeftEyeFound { get; set; }
        public bool RightEyeFound { get; set; }

        public Point NormalizedLeftEye { get; set; }
        public Point NormalizedRightEye { get; set; }

        /// <summary>
        /// null if the distance is unknown
        /// </summary>
        public double? NormalizedDistance { get; set; }

        public double LeftEyeDiameter { get; set; }
        public double RightEyeDiameter { get; set; }
    }
}
