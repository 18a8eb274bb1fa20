/*
 * Lets the shared auto-monitor logic show and place the SeeTech monitor window. Visibility is
 * forwarded to the wrapper. SetPosition fits the requested rectangle within the maximum size,
 * records the fitted size, and sends a margin-reduced rectangle to the library.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.SeeTech
{
    public class SeeTechMonitor : IAutoEyeGazeMonitorImplementation
    {
        public bool IsShown
        {
            get
            {
                return SeeTechWrapper.IsMonitorShown;
            }
            set
            {
                SeeTechWrapper.IsMonitorShown = value;
            }
        }

        public void SetPosition(Rect rect, bool centre)
        {
            rect = AutoMonitorBounds.FitToRatio(rect, centre, MaxWidth, MaxHeight);
            ActualSize = rect.Size;

            // ActualSize keeps the fitted size from before the 10-unit margin; coordinates are
            // truncated to int when sent.
            Rect stickerRect = AutoMonitorBounds.ApplyMargin(rect, 10);
            SeeTechWrapper.SetMonitorRect(new SeeTechRect
            {
                x = (int)stickerRect.X,
                y = (int)stickerRect.Y,
                cx = (int)stickerRect.Width,
                cy = (int)stickerRect.Height
            });
        }

        public double MaxWidth
        {
            get { return 4000; }
        }

        public double MaxHeight
        {
            get { return 3000; }
        }

        public Size ActualSize { get; private set; }
    }
}
