/*
 * Holds the most recent frame under a lock so that it can be set and read from different threads.
 */
using System;

namespace SyreVan.EyeGaze.Device
{
    public class LastFrameStorage
    {
        readonly static TimeSpan _defaultLastFrameMaxAge = TimeSpan.FromMilliseconds(500);
        readonly object _lastFrameLock = new object();
        AdvancedFrameEventArgs _lastFrame;


        public void SetLastFrame(AdvancedFrameEventArgs frame)
        {
            lock (_lastFrameLock)
            {
                _lastFrame = frame;
            }
        }

        public AdvancedFrameEventArgs GetLastFrame()
        {
            lock (_lastFrameLock)
            {
                // Returns null when no frame is stored or the stored frame is 500 ms or more older
                // than now. For example, a frame stamped 600 ms ago, or exactly 500 ms ago, reads
                // as null.
                return _lastFrame != null && _lastFrame.TimeStamp.Add(_defaultLastFrameMaxAge) > DateTime.Now
                ? _lastFrame
                : null;
            }
        }
    }
}
