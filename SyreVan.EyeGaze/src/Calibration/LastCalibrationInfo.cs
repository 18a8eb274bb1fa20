/*
 * Collects advanced monitor frames during calibration and saves their averages (camera distance,
 * eye visibility, head angle) with a UTC timestamp as XML. There is one file per selected camera
 * in the stored-calibrations folder. The monitor constructor subscribes the frame handler,
 * StartColletingData and StopColletingData gate which frames are kept, and Save stops collection,
 * averages the frames and writes the file. Load reads a saved file back, returning null on any
 * problem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Xml.Serialization;

namespace SyreVan.EyeGaze.Calibration;

public class LastCalibrationInfo : DisposableBase
{
    private readonly string _filePath;

    /// <summary>
    /// Leaves _filePath null and subscribes to nothing, so Save on such an instance writes no file.
    /// </summary>
    public LastCalibrationInfo()
    {

    }

    public LastCalibrationInfo(IAdvancedCustomMonitor advancedMonitor, IEyeGazeSettings settings)
    {
        _filePath = GetFilePath(settings);

        // The subscription is removed when this object is disposed; the lock keeps _frames
        // consistent while Save reads it.
        AddDisposableEventHandler<EventHandler<AdvancedFrameEventArgs>>(
            h => advancedMonitor.AdvancedMonitorFrame += h,
            h => advancedMonitor.AdvancedMonitorFrame -= h,
            (s, args) =>
            {
                lock (_framesLock)
                {
                    if (_collectingData)
                    {
                        _frames.Add(args);
                    }
                }
            });
    }

    public void StartColletingData()
    {
        _collectingData = true;
    }

    public void StopColletingData()
    {
        _collectingData = false;
    }

    /// <summary>
    /// Every failure, whether I/O or serialization, is logged and swallowed, so the caller never
    /// sees an exception.
    /// </summary>
    public void Save()
    {
        try
        {
            // Collection stops before averaging and stays stopped afterwards.
            _collectingData = false;

            if (string.IsNullOrWhiteSpace(_filePath))
            {
                return;
            }

            lock (_framesLock)
            {
                TimeStamp = DateTime.UtcNow;

                // DefaultIfEmpty makes an empty list average to 0 instead of throwing, and missing
                // readings count as 0. Each average is truncated to int, e.g. distances 600, 601
                // and one missing value give (600+601+0)/3 = 400.
                CameraDistance = (int)_frames.Select(f => f.Distance.Value.GetValueOrDefault()).DefaultIfEmpty().Average();
                LeftEyeVisibility = (int)_frames.Select(f => f.LeftEyeVisibility.Value.GetValueOrDefault()).DefaultIfEmpty().Average();
                RightEyeVisibility = (int)_frames.Select(f => f.RightEyeVisibility.Value.GetValueOrDefault()).DefaultIfEmpty().Average();
                HeadAngle = (int)_frames.Select(f => f.HeadAngle.Value.GetValueOrDefault()).DefaultIfEmpty().Average();
            }
            // File.Create overwrites any earlier file for this camera.
            using var fs = File.Create(_filePath);
            this.Serialize(fs);

        }
        catch (Exception ex)
        {
            Logger.Instance.Error($"Failed to save last calibration info file - {ex}");
        }
    }

    /// <summary>
    /// Returns null when the file is missing or cannot be opened or deserialized.
    /// </summary>
    public static LastCalibrationInfo Load(IEyeGazeSettings settings)
    {
        try
        {
            var filePath = GetFilePath(settings);
            if (!File.Exists(filePath))
            {
                return null;
            }
            using var fs = File.OpenRead(filePath);
            return SerializationHelper.Deserialize<LastCalibrationInfo>(fs);
        }
        catch (Exception ex)
        {
            Logger.Instance.Error($"Failed to load last calibration info file - {ex}");
            return null;
        }
    }

    /// <summary>
    /// Gates the frame handler and stays false until StartColletingData is called.
    /// </summary>
    private bool _collectingData;

    /// <summary>
    /// Frames are never cleared, so Save averages everything collected since construction.
    /// </summary>
    private readonly List<AdvancedFrameEventArgs> _frames = new();
    private readonly object _framesLock = new();

    private const string CalibrationInfoFileName = "LastCalibrationInfo.xml";

    /// <summary>
    /// The selected camera's string form prefixes the file name, which keeps one file per camera.
    /// </summary>
    private static string GetFilePath(IEyeGazeSettings settings)
    {
        return Path.Combine(settings.GetStoredCalibrationsFolder(), $"{settings.SelectedCamera}{CalibrationInfoFileName}");
    }

    /// <summary>
    /// The public read-write properties below form the saved data; TimeStamp holds UTC time.
    /// </summary>
    public DateTime TimeStamp
    {
        get;
        set;
    }

    public int CameraDistance
    {
        get;
        set;
    }

    public int LeftEyeVisibility
    {
        get;
        set;
    }

    public int RightEyeVisibility
    {
        get;
        set;
    }

    public int HeadAngle
    {
        get;
        set;
    }
}
