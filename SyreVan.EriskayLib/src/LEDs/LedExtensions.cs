/*
 * Color helpers for the LEDs: packing LED colors into a HID output report, scaling an animation's
 * duration by how far its color moves, and converting other color types to LedColor.
 */
using System.Drawing;

namespace SyreVan.EriskayLib.LEDs;

public struct LedColor
{
    public byte R;
    public byte G;
    public byte B;

    public override string ToString()
    {
        return $"[{R},{G},{B}]";
    }
}

public static class LedExtensions
{
    /// <summary>
    /// The layout is the report id followed by R, G and B for each LED, so two LEDs produce 7
    /// bytes.
    /// </summary>
    internal static byte[] ToBytes(this LedColor[] leds, byte reportId)
    {
        using var stream = new MemoryStream();
        using var writer = new BinaryWriter(stream);
        writer.Write(reportId);

        foreach (var led in leds)
        {
            writer.Write(led.R);
            writer.Write(led.G);
            writer.Write(led.B);
        }

        return stream.ToArray();
    }

    internal static TimeSpan ToActualDurationTime(this TimeSpan time, AnimationDurationType type, LedColor current, LedColor target)
    {
        switch (type)
        {
            case AnimationDurationType.MinToMax:
            {
                var dr = Math.Abs(target.R - current.R);
                var dg = Math.Abs(target.G - current.G);
                var db = Math.Abs(target.B - current.B);
                var max = Math.Max(dr, Math.Max(dg, db));
                // The duration is scaled by the largest channel change out of 255. For example,
                // 400 ms from (0,0,0) to (51,10,0) gives 51/255 of 400 ms, which is 80 ms; equal
                // colors give zero.
                return TimeSpan.FromMilliseconds(time.TotalMilliseconds * (max / 255.0));
            }

            case AnimationDurationType.Absolute:
                return time;

            default:
                throw new NotImplementedException($"{nameof(ToActualDurationTime)} - unexpected {nameof(AnimationDurationType)} type - {type}");
        }
    }

    /// <summary>
    /// Only R, G and B are copied; the alpha channel is dropped.
    /// </summary>
    public static LedColor ToLedColor(this Color color)
    {
        return new()
        {
            R = color.R,
            G = color.G,
            B = color.B,
        };
    }

    public static LedColor ToLedColor(this Common.Color color)
    {
        return new()
        {
            R = color.R,
            G = color.G,
            B = color.B,
        };
    }
}
