/*
 * Monitor frame arguments that add the eye camera image as a frozen WPF BitmapSource.
 */
using System.Windows.Media.Imaging;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.LC
{
    public class LCVideoMonitorFrameArgs : VideoMonitorFrameArgs
    {
        public BitmapSource Image { get; set; }
    }
}
