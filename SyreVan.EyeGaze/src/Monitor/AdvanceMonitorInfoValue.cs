namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>A measured value of the user's position, its quality and the text it is shown as.</summary>
    public class AdvanceMonitorInfoValue
    {
        public AdvanceMonitorInfoValue()
        {
        }

        public AdvanceMonitorInfoValue(int? value, MonitorInfoQuality? quality = null, string unit = null)
        {
            Value = value;
            Quality = quality;
            _text = unit;
        }

        private readonly string _text;

        /// <summary>null when the value is unknown.</summary>
        public int? Value { get; }

        public MonitorInfoQuality? Quality { get; }

        /// <summary>The value with its unit, else the plain value.</summary>
        public string Text => _text ?? Value?.ToString();
    }
}
