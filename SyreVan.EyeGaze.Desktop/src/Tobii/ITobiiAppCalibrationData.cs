namespace SyreVan.EyeGaze.Desktop.Tobii
{
    /// <summary>A calibration that another Tobii application keeps (its file or registry entry).</summary>
    internal interface ITobiiAppCalibrationData
    {
        DateTime Timestamp { get; }

        void Save(byte[] data, int pointCount);

        /// <summary>Applies the calibration to the tracker; true when it was applied.</summary>
        bool Load(TobiiEyeTracker tracker);
    }
}
