/*
 * Converts eight switch timing durations to and from children of a "timing" element, storing each
 * as a number of milliseconds. Reading turns each child into a TimeSpan, with TimeSpan.Zero as the
 * default. Writing stores TotalMilliseconds, so a 1.5 second Forward interval is written as 1500
 * and read back as the same span.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization;

internal class SwitchTimingSettingsSerializer : StorageSerializerBase<SwitchTimingSettings>
{
    public override string ElementName => "timing";

    protected override SwitchTimingSettings DeserializeInternal(XElement element)
    {
        return new()
        {
            Forward = element.GetElementTimeSpanValueFromMilliseconds(XmlConstants.Forward, TimeSpan.Zero),
            Initial = element.GetElementTimeSpanValueFromMilliseconds(XmlConstants.Initial, TimeSpan.Zero),
            Reverse = element.GetElementTimeSpanValueFromMilliseconds(XmlConstants.Reverse, TimeSpan.Zero),
            Timeout = element.GetElementTimeSpanValueFromMilliseconds(XmlConstants.Timeout, TimeSpan.Zero),
            LongHold = element.GetElementTimeSpanValueFromMilliseconds(XmlConstants.LongHold, TimeSpan.Zero),
            Accept = element.GetElementTimeSpanValueFromMilliseconds(XmlConstants.Accept, TimeSpan.Zero),
            Release = element.GetElementTimeSpanValueFromMilliseconds(XmlConstants.Release, TimeSpan.Zero),
            CancelRest = element.GetElementTimeSpanValueFromMilliseconds(XmlConstants.CancelRest, TimeSpan.Zero),
        };
    }

    protected override void SerializeInternal(SwitchTimingSettings value, XElement element)
    {
        // TotalMilliseconds is a double, so fractional values are written as they are: a span of
        // 2,505,000 ticks becomes 250.5. The reader's millisecond conversion decides how such a
        // value comes back.
        element.ReplaceElementValue(XmlConstants.Forward, value.Forward.TotalMilliseconds, false);
        element.ReplaceElementValue(XmlConstants.Initial, value.Initial.TotalMilliseconds, false);
        element.ReplaceElementValue(XmlConstants.Reverse, value.Reverse.TotalMilliseconds, false);
        element.ReplaceElementValue(XmlConstants.Timeout, value.Timeout.TotalMilliseconds, false);
        element.ReplaceElementValue(XmlConstants.LongHold, value.LongHold.TotalMilliseconds, false);
        element.ReplaceElementValue(XmlConstants.Accept, value.Accept.TotalMilliseconds, false);
        element.ReplaceElementValue(XmlConstants.Release, value.Release.TotalMilliseconds, false);
        element.ReplaceElementValue(XmlConstants.CancelRest, value.CancelRest.TotalMilliseconds, false);
    }

    /// <summary>
    /// Names under which each duration is stored. LongHold here is a duration inside "timing",
    /// separate from the LongHold flag the switches serializer stores in its own element.
    /// </summary>
    private static class XmlConstants
    {
        public const string Forward = "forward";
        public const string Initial = "initial";
        public const string Reverse = "reverse";
        public const string Timeout = "timeout";
        public const string LongHold = "longhold";
        public const string Accept = "accept";
        public const string Release = "release";
        public const string CancelRest = "cancelrest";
    }
}
