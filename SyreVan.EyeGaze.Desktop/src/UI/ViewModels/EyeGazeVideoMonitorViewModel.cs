using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Desktop.LC;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.UI;
using SyreVan.Services;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Task = System.Threading.Tasks.Task;

namespace SyreVan.EyeGaze.Desktop.UI.ViewModels
{
    public class EyeGazeVideoMonitorViewModel : MonitorViewModelBase
    {
        #region Fields
        /// <summary>
        /// The video monitor
        /// </summary>
        protected readonly IVideoEyeGazeMonitor _monitor;

        /// <summary>
        /// Holds onto a writable bitmap, so that we can modify pixels
        /// </summary>
        private WriteableBitmap _bitmap;

        /// <summary>
        /// The dimensions of the writable bitmap
        /// </summary>
        private Int32Rect _rect;

        /// <summary>
        /// The actual image shown in the monitor
        /// </summary>
        private BitmapSource _monitorImage;
        #endregion // Fields

        #region Properties
        /// <summary>
        /// The type of us
        /// </summary>
        public override EyeGazeMonitorType MonitorType => EyeGazeMonitorType.Camera;
        #endregion // Properties

        #region Properties / Public

        /// <summary>
        /// The indicators for a video monitor
        /// </summary>
        public IEnumerable<EyeGazeMonitorIndicatorViewModel> Indicators { get; }

        /// <summary>
        /// Transform to filp the image horizontally
        /// </summary>
        public ScaleTransform MirrorTransform { get; }

        #endregion // Properties / Public


        #region Constructor / Initialization

        /// <summary>
        /// Initializes a new instance of the EyeGazeVideoMonitorViewModel class.
        /// </summary>
        public EyeGazeVideoMonitorViewModel(IVideoEyeGazeMonitor videoMonitor, bool usePositioningGuideStyle) :
            base(videoMonitor, usePositioningGuideStyle)
        {
            _monitor = videoMonitor;
            MirrorTransform = new ScaleTransform(_monitor.FlipImage ? -1 : 1, 1);

            //Stream the video images so we get continual eye updates

            AddDisposableEventHandler<EventHandler<VideoMonitorFrameArgs>>(
                h => videoMonitor.VideoMonitorFrameReceived += h,
                h => videoMonitor.VideoMonitorFrameReceived -= h,
                OnVideoMonitorFrameReceived);

            if (videoMonitor is ISupportsVideoMonitorIndicators indicatorMonitor)
            {
                var indicators = new EyeGazeMonitorIndicatorPair(indicatorMonitor.LeftColor, indicatorMonitor.RightColor);
                AddDisposableEventHandler<EventHandler<FrameEventArgs>>(
                    h => indicatorMonitor.IndicatorsUpdated += h,
                    h => indicatorMonitor.IndicatorsUpdated -= h,
                    (s, e) => indicators.Update(e));
                Indicators = indicators;
            }
        }

        #endregion // Constructor / Initialization


        #region Properties / Public

        /// <summary>
        /// Gets or sets the monitor image.
        /// </summary>
        public BitmapSource MonitorImage
        {
            get => _monitorImage;
            set
            {
                _monitorImage = value;
                NotifyOfPropertyChange("MonitorImage");
            }
        }

        #endregion


        #region Event Handlers

        private void OnVideoMonitorFrameReceived(object sender, VideoMonitorFrameArgs args)
        {
            if (args.Width > 0 && args.Height > 0)
            {
                MonitorImage = GetBmpSourceForArgs(args);
            }
        }

        private BitmapSource GetBmpSourceForArgs(VideoMonitorFrameArgs args)
        {
            var byteArgs = args as VideoMonitorFrameByteArgs;
            void write(int bpp, Int32Rect bmpRect)
            {
                _bitmap?.WritePixels(bmpRect, byteArgs.Data, byteArgs.Width * bpp, 0);
            }
            if (byteArgs != null)
                return NativeBitmapUpdate(write, byteArgs.Width, byteArgs.Height, PixelFormats.Gray8);
            if (args is VideoMonitorFramePtrArgs ptrArgs)
            {
                void writePtr(int bpp, Int32Rect bmpRect)
                {
                    _bitmap?.WritePixels(bmpRect, ptrArgs.DataPtr, (ptrArgs.Width * ptrArgs.Height * bpp), ptrArgs.Width * bpp);
                }
                return NativeBitmapUpdate(writePtr, ptrArgs.Width, ptrArgs.Height, PixelFormats.Gray8);
            }
            if (args is LCVideoMonitorFrameArgs lcArgs)
                return lcArgs.Image;
            throw new NotImplementedException("Unexpected video monitor args " + args.GetType().Name);
        }

        /// <summary>
        /// Native bitmap update
        /// </summary>
        /// <param name="writeData">Writing data action</param>
        /// <param name="width">Image width</param>
        /// <param name="height">Image height</param>
        /// <param name="format">Pixel format</param>
        private BitmapSource NativeBitmapUpdate(Action<int, Int32Rect> writeData, int width, int height, PixelFormat format)
        {
            Application.Current.Dispatcher.Invoke(
                new Action(delegate
                {
                    // Recreate the UI thread container if the device size has changed
                    if (_bitmap == null ||
                        (_bitmap.PixelWidth != width || _bitmap.PixelHeight != height))
                    {
                        _bitmap = new WriteableBitmap(width, height, 96, 96, format, null);
                        _rect = new Int32Rect(0, 0, width, height);
                    }

                    writeData(format.BitsPerPixel / 8, _rect);
                }),
                TimeSpan.FromMilliseconds(50));
            return _bitmap;
        }

        #endregion
    }


}
