using System;
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>A camera's monitor; the interfaces it implements tell which monitor views it can drive.</summary>
    public interface IEyeGazeMonitor
    {
    }

    /// <summary>A monitor drawn by this program from the eyes' positions in each frame.</summary>
    public interface ICustomEyeGazeMonitor : IEyeGazeMonitor
    {
        event EventHandler<FrameEventArgs> FrameRefresh;
        double MonitorImageScale { get; }
    }

    /// <summary>A monitor that shows the camera's video.</summary>
    public interface IVideoEyeGazeMonitor : IEyeGazeMonitor
    {
        bool FlipImage { get; }
        event EventHandler<VideoMonitorFrameArgs> VideoMonitorFrameReceived;
    }

    /// <summary>A video monitor that marks the eyes on the video.</summary>
    public interface ISupportsVideoMonitorIndicators : IVideoEyeGazeMonitor
    {
        Color LeftColor { get; }
        Color RightColor { get; }
        event EventHandler<FrameEventArgs> IndicatorsUpdated;
    }

    /// <summary>A monitor that offers a chosen set of monitor types.</summary>
    public interface IConditionalMonitors : IEyeGazeMonitor
    {
        IEnumerable<EyeGazeMonitorType> SupportedMonitorTypes { get; }
    }

    /// <summary>A monitor that also measures distance, eye visibility and head angle.</summary>
    public interface IAdvancedCustomMonitor : ICustomEyeGazeMonitor, IVideoEyeGazeMonitor, IConditionalMonitors
    {
        event EventHandler<AdvancedFrameEventArgs> AdvancedMonitorFrame;
        AdvancedFrameEventArgs GetLastFrame();
    }

    /// <summary>A monitor window of the manufacturer's own, placed where this program shows the monitor.</summary>
    public interface IAutoEyeGazeMonitor : IEyeGazeMonitor
    {
        bool IsShown { get; set; }
        Size ActualSize { get; }
        void SetPosition(Rect rect, bool centre);
    }

    /// <summary>The manufacturer's monitor window that an <see cref="AutoEyeGazeMonitor"/> shows and places.</summary>
    public interface IAutoEyeGazeMonitorImplementation
    {
        bool IsShown { get; set; }
        Size ActualSize { get; }
        double MaxWidth { get; }
        double MaxHeight { get; }
        void SetPosition(Rect rect, bool centre);
    }
}
