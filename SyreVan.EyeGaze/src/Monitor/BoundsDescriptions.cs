/*
 * Event arguments for a video monitor frame with its width and height. The pixels come either as a
 * managed byte array or as a native pointer.
 */
namespace SyreVan.EyeGaze.Monitor
{
   using System;

   public abstract class VideoMonitorFrameArgs : EventArgs
   {
      public int Width { get; set; }
      public int Height { get; set; }
   }
    
   public class VideoMonitorFrameByteArgs : VideoMonitorFrameArgs
   {
      public byte[] Data { get; set; }
   }

   public class VideoMonitorFramePtrArgs : VideoMonitorFrameArgs
   {
      public IntPtr DataPtr { get; set; }
   }
}
