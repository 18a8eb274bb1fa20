using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Bluetooth.AttributeIds;
using InTheHand.Net.Sockets;
using NAudio.Wave;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.ObexFramework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace SyreVan.GridPhone.Utils;

public static class ExtensionMethods
{
    public static bool IsTaskCancelledException(this Exception ex) => (ex is AggregateException aggEx ? aggEx.InnerException : ex) is TaskCanceledException;

    public static string EnsureNullTerminated(this string str)
    {
        if (!str.EndsWith("\0", StringComparison.Ordinal))
            return $"{str}\0";
        return str;
    }

    public static void EnqueueRange<T>(this Queue<T> queue, IEnumerable<T> items)
    {
        foreach (var item in items)
            queue.Enqueue(item);
    }

    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey>? comparer = null)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        if (keySelector == null)
            throw new ArgumentNullException(nameof(keySelector));

        var knownKeys = new HashSet<TKey>(comparer);
        foreach (var element in source)
        {
            if (knownKeys.Add(keySelector(element)))
                yield return element;
        }
    }

    public static void WriteBytes(this NetworkStream stream, byte[] data)
    {
        stream.Write(data, 0, data.Length);
        stream.Flush();
    }

    public static Match? RegexMatchOrNull(this string pattern, string input)
    {
        var m = Regex.Match(input, pattern);
        return m.Success ? m : null;
    }

    public static string? GetGroupValue(this Match match, string groupName)
    {
        var g = match.Groups[groupName];
        return g.Success ? g.Value : null;
    }

    public static bool PairRequest(this BluetoothDeviceInfo device)
    {
        using var authentication = new BluetoothWin32Authentication((s, theArgs) => theArgs.Confirm = true);
        return BluetoothSecurity.PairRequest(device.DeviceAddress, null);
    }

    public static void DisableBluetoothService(this BluetoothDeviceInfo device, Guid service) => EnableBluetoothService(device, service, false);

    public static void EnableBluetoothService(this BluetoothDeviceInfo device, Guid service, bool enabled = true)
    {
        try
        {
            device.SetServiceState(service, enabled, throwOnError: true);
            Logger.Instance.Info($"{(enabled ? "Activated" : "Deactivated")} {BluetoothService.GetName(service)} bluetooth service for {device.DeviceName}");
        }
        catch (Exception ex)
        {
            Logger.Instance.Error($"Failed to {(enabled ? "activate" : "deactivate")} {BluetoothService.GetName(service)} - {ex.Message}");
        }
    }

    public static Guid FlipEndianness(this Guid guid)
    {
        var reversedBytes = guid.ToByteArray();
        return new Guid(reversedBytes.Take(4).Reverse()
            .Concat(reversedBytes.Skip(4).Take(2).Reverse())
            .Concat(reversedBytes.Skip(6).Take(2).Reverse())
            .Concat(reversedBytes.Skip(8).Take(8)).ToArray());
    }

    public static T? DeserialiseBody<T>(this ObexPacket packet) where T : class
    {
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            using var reader = new StringReader(packet.GetBody());
            return (T?)serializer.Deserialize(reader);
        }
        catch (Exception ex)
        {
            Logger.Instance.Error($"Failed to parse obex message body into {typeof(T)} - {ex}");
            return default;
        }
    }

    public static void ProcessConnection(this IGridPhoneConnection connection, Func<bool> condition, TimeSpan timeout, CancellationToken? token = default)
    {
        var timeoutTime = TimerService.Now.Add(timeout);
        var cancellationToken = token ?? CancellationToken.None;
        while (!cancellationToken.IsCancellationRequested && condition() && !TimerService.IsTimedOut(timeoutTime))
        {
            if (!connection.DoProcessing(cancellationToken))
                TimerService.Delay(TimeSpan.FromMilliseconds(100), token).Wait();
        }
    }

    public static TVAL? TryGet<TKEY, TVAL>(this Dictionary<TKEY, TVAL> dictionary, TKEY key) where TVAL : class => dictionary.ContainsKey(key) ? dictionary[key] : null;

    public static void WriteConvertedAudioData(this WaveFileWriter writer, byte[] data, HandsFreeProfileDriver.AudioType type, WaveFormat targetFormat, byte[] buffer)
    {
        var sourceStream = GetAudioFileReader(data, type);
        if (sourceStream == null) return;
        using var formatConversionStream = new WaveFormatConversionStream(targetFormat, sourceStream);

        while (true)
        {
            var bytesRead = formatConversionStream.Read(buffer, 0, buffer.Length);
            if (bytesRead == 0)
                break;

            writer.Write(buffer, 0, bytesRead);
        }
    }

    private static WaveStream? GetAudioFileReader(byte[] data, HandsFreeProfileDriver.AudioType type)
    {
        try
        {
            switch (type)
            {
                case HandsFreeProfileDriver.AudioType.Wave:
                    return new WaveFileReader(new MemoryStream(data));
                case HandsFreeProfileDriver.AudioType.Mp3:
                    return new Mp3FileReader(new MemoryStream(data));
            }

            throw new NotImplementedException($"Unknown audio type - {type.ToString()}");
        }
        catch (Exception ex)
        {
            Logger.Instance.Error($"Failed to create audio file reader targetType = {type.ToString()} - {ex}");
            return default;
        }
    }
}
