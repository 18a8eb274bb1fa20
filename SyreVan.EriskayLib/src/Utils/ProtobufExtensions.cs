/*
 * Provides Protobuf and HID command helpers. They serialize a message to bytes and read one input
 * report into a ProtobufMessage. They fill null properties of an object with default instances,
 * and attach optional configuration data to a HidCmdMessage.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Google.Protobuf;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Framework;

// ReSharper disable InconsistentNaming

namespace SyreVan.EriskayLib.Utils;

public static class ProtobufExtensions
{
    public static byte[] EncodeProtobufPayload(this IMessage msg)
    {
        using var ms = new MemoryStream();
        using var cos = new CodedOutputStream(ms);
        msg.WriteTo(cos);
        // CodedOutputStream buffers writes, so without the flush the returned array could miss
        // bytes.
        cos.Flush();
        return ms.ToArray();
    }

    public static ProtobufMessage ReadProtobufResponse(this IHidStream stream, int inReportLength)
    {
        var buffer = new byte[inReportLength];
        // The buffer is sized to one full input report.
        stream.Read(buffer, 0, buffer.Length);
        return ProtobufMessage.FromBytes(buffer);
    }

    public static T WithNonNullPropertiesRecursive<T>(this T obj) where T : class
    {
        // Only properties that are null at the start are filled, each through a parameterless
        // constructor, recursing into the new instance.
        foreach (var property in obj.GetType().GetProperties()
                     .Where(p => p.GetValue(obj) == null).ToList())
        {
            try
            {
                var instance = Activator.CreateInstance(property.PropertyType);
                if (instance != null)
                {
                    property.SetValue(obj, instance.WithNonNullPropertiesRecursive());
                }
            }
            catch (Exception e)
            {
                // A type that cannot be created is logged, and its property stays null.
                Logger.Instance.Error($"Failed to create instance of {property.Name} - {e}");
            }
        }
        return obj;
    }

    public static HidCmdMessage WithCommandData(this HidCmdMessage message, object? data)
    {
        // Null data leaves the message unchanged; any type other than GlobalConfig throws.
        if (data is GlobalConfig globalConfig)
        {
            message.Config = globalConfig;
        }
        else if (data != null)
        {
            throw new ArgumentException("Unsupported optional hid command data of type " + data.GetType().Name);
        }
        return message;
    }
}
