namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>The kinds of monitor that show the user's position in front of the camera.</summary>
    public enum EyeGazeMonitorType
    {
        None,
        AutoMonitor,
        VideoMonitor,
        FaceMonitor,
        EyesMonitor,
        Digilent,
        SmallBasic,
        Mini,
        StandAloneMini,
        Web,
        AdvancedMonitor,
        FlippedVideoMonitor,
        Default = None,
        Automatic = AutoMonitor,
        Camera = VideoMonitor,
        NormalVideoMonitor = VideoMonitor,
        Basic = FaceMonitor,
        Tobii = EyesMonitor,
        Advanced = AdvancedMonitor,
    }
}
