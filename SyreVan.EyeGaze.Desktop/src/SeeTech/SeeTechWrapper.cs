/*
 * Static bridge to the SeeTech native DLL, where each native call's int result is cast to
 * SeeTechReturnCode. Each setter reads the whole settings structure, changes one or two fields and
 * writes it back. That costs two native calls per change and leaves the other fields as the
 * library reported them. The class also finds and launches the SeeTech executable, polling the
 * process list until it appears. Monitor visibility is cached locally, so IsMonitorShown reports
 * the last value set rather than one read from the library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.SeeTech;

internal static class SeeTechWrapper
{
    private const string DllName = "SeeTechCom.dll";
    /// <summary>
    /// Sent to stConnectApp2 on every Connect.
    /// </summary>
    private const int Id = 4;
    /// <summary>
    /// Last value assigned through IsMonitorShown; false until first set.
    /// </summary>
    private static bool _isMonitorShown;

    [DllImport(DllName)]
    private static extern int stConnectApp2(int id);

    [DllImport(DllName)]
    private static extern int stDisconnectApp2();

    [DllImport(DllName)]
    private static extern int stEnableEyeTracker2(bool bEnable);

    [DllImport(DllName)]
    private static extern int stGetDLLVersion2(StringBuilder version);

    [DllImport(DllName)]
    private static extern int stGetGazeData2(int DataLen, ref SeeTechEyeGazeData data, bool bWait, int timeout);

    [DllImport(DllName)]
    private static extern int stSetParameter2(int DataLen, SeeTechSettings Settings);

    [DllImport(DllName)]
    private static extern int stGetParameter2(int DataLen, ref SeeTechSettings Settings);

    [DllImport(DllName)]
    private static extern int stStartCalibration2(bool bWait, int timeout);

    [DllImport(DllName)]
    private static extern int stShowMonitor2(bool bShow);

    [DllImport(DllName)]
    private static extern int stIsCalibrationValid2();

    [DllImport(DllName)]
    private static extern int stIsEyeTrackerEnabled2();

    internal static bool LibraryExists
    {
        // Checked anew on every read; nothing is cached here.
        get { return LibraryExistanceInspector.CanLoad(DllName); }
    }

    internal static SeeTechReturnCode Connect()
    {
        return (SeeTechReturnCode)stConnectApp2(Id);
    }

    internal static SeeTechReturnCode Disconnect()
    {
        return (SeeTechReturnCode)stDisconnectApp2();
    }

    internal static SeeTechReturnCode EnableEyeTracker(bool enable)
    {
        return (SeeTechReturnCode)stEnableEyeTracker2(enable);
    }

    internal static string GetDllVersion()
    {
        // The native call writes the version into this 100-character buffer; its return code is
        // not examined.
        StringBuilder version = new StringBuilder(100);
        stGetDLLVersion2(version);

        return version.ToString();
    }

    internal static SeeTechEyeGazeData GetGazeData(bool wait, int timeout)
    {
        SeeTechEyeGazeData data = new SeeTechEyeGazeData();
        // Passes the struct size so the library knows how much it may fill. The return code is
        // discarded, so callers get whatever the struct holds after the call.
        stGetGazeData2(Marshal.SizeOf(data), ref data, wait, timeout);

        return data;
    }

    internal static SeeTechReturnCode SetBlinkTime(int ms)
    {
        var settings = GetSettings();
        settings.EyeBlinkTime = ms;
        return ApplySettings(settings);
    }

    internal static SeeTechReturnCode SetEyeType(bool useLeftEye, bool useRightEye)
    {
        var settings = GetSettings();
        settings.bLeftEyeEnabled = useLeftEye;
        settings.bRightEyeEnabled = useRightEye;

        return ApplySettings(settings);
    }

    internal static SeeTechReturnCode SetCalibrationPattern(int pattern)
    {
        var settings = GetSettings();
        settings.CalibType = pattern;
        return ApplySettings(settings);
    }

    internal static SeeTechReturnCode Calibration(bool wait, int timeout)
    {
        return (SeeTechReturnCode)stStartCalibration2(wait, timeout);
    }

    internal static SeeTechReturnCode ShowMonitor(bool show)
    {
        return (SeeTechReturnCode)stShowMonitor2(show);
    }

    internal static bool IsCalibrationValid()
    {
        // Only an exact 1 reads as true; any other value, including error codes, reads as false.
        return stIsCalibrationValid2() == 1;
    }

    internal static bool IsEyeTrackerEnabled()
    {
        return stIsEyeTrackerEnabled2() == 1;
    }

    internal static bool IsMonitorShown
    {
        get
        {
            return _isMonitorShown;
        }
        set
        {
            // The cache is updated before the native call and whatever its result.
            _isMonitorShown = value;
            ShowMonitor(value);
        }
    }

    internal static void SetMonitorRect(SeeTechRect rect)
    {
        var settings = GetSettings();
        settings.MonitorWindowRect = rect;
        // Unlike the other setters, this one discards the return code.
        ApplySettings(settings);
    }

    static SeeTechReturnCode ApplySettings(SeeTechSettings settings)
    {
        return (SeeTechReturnCode)stSetParameter2(Marshal.SizeOf(settings), settings);
    }

    static SeeTechSettings GetSettings()
    {
        // Starts from a default struct that the native call fills; its return code is not
        // examined.
        SeeTechSettings go = new SeeTechSettings();
        stGetParameter2(Marshal.SizeOf(go), ref go);
        return go;
    }

    internal static string GetSeeTechExeLocation()
    {
        // Tried in order. First comes Program Files with any " (x86)" suffix removed, which from a
        // 32-bit process points at the 64-bit folder; then Program Files (x86). The method returns
        // null when neither path holds the executable.
        List<Func<string>> tryThese = new()
        {
            () =>
            {
                var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).Replace(" (x86)", "");
                return Path.Combine(programFiles, "SeeTech\\SeeTech.exe");
            },
            () => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "SeeTech\\SeeTech.exe")
        };

        foreach (var pathGrabber in tryThese)
        {
            var path = pathGrabber();
            if (File.Exists(path))
            {
                return path;
            }
        }

        return null;
    }

    internal static bool StartSeeTechExe()
    {
        // An already running process counts as success, so no second copy is launched.
        if (IsSeeTechProcessOpen())
        {
            return true;
        }

        var exePath = GetSeeTechExeLocation();
        if (string.IsNullOrEmpty(exePath))
        {
            Logger.Instance.Error("Failed to start SeeTech exe because exe could not be found");
            return false;
        }

        ProcessStartInfo startInfo = new ProcessStartInfo();
        startInfo.FileName = exePath;
        startInfo.UseShellExecute = true;
        // The handle is disposed at once, since only the process list is watched afterwards.
        Process.Start(startInfo)?.Dispose();

        DateTime started = DateTime.Now;
        // Polls every 100 ms for up to 10 seconds. The final check decides the result, so a
        // process that appears just after the loop still counts.
        while (!IsSeeTechProcessOpen() && DateTime.Now - started < TimeSpan.FromSeconds(10))
        {
            Task.Delay(100).Wait();
        }

        return IsSeeTechProcessOpen();
    }

    private static bool IsSeeTechProcessOpen()
    {
        // Matches the exact process name, case-sensitively, across all running processes.
        return Process.GetProcesses().Where(p => p.ProcessName == "SeeTech").Count() > 0;
    }
}
