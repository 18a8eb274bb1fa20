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
        Default = None,
        Automatic = AutoMonitor,
        Camera = VideoMonitor,
        NormalVideoMonitor = VideoMonitor,
        Basic = FaceMonitor,
        Tobii = EyesMonitor,
        // The cameras' own names, in the places their users give them: Alea's two small monitors over its eye status are
        // drawn ones (face, eyes) and its status window is the manufacturer's (auto); Smart Eye's advanced monitor draws
        // each eye in its own quality (eyes) and its flipped video is its video.
        Mini = FaceMonitor,
        StandAloneMini = EyesMonitor,
        Web = AutoMonitor,
        AdvancedMonitor = EyesMonitor,
        FlippedVideoMonitor = VideoMonitor,
        Advanced = AdvancedMonitor,
    }
}
