using SyreVan.LakeLib.Abstraction.Bluetooth;
using SyreVan.LakeLib.Model;
using Serilog;
using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.Utils;

public static class LakeConfigUtils
{
    private const int MinConfigDataSize = 3;
    private const int MaxConfigDataSize = 4;

    /// <summary>
    /// Deserializes a lake config from an array of bytes
    /// </summary>
    /// <param name="bytes">Bytes containing the lake config</param>
    /// <param name="logger">Logger for error reporting</param>
    /// <returns>Config or null if error</returns>
    public static LakeConfig? DeserializeLakeConfig(byte[] bytes, ILogger logger)
    {
        if (bytes.Length < MinConfigDataSize)
        {
            logger.Error("Unexpected lake config characteristic byte array size: {ByteArraySize}", bytes.Length);
            return null;
        }

        LakeConfig config = new LakeConfig()
        {
            FactoryReset = (LakeCfgFactoryReset)bytes[0],
            Charger = (LakeCfgCharger)bytes[1],
            Tones = (LakeCfgTones)bytes[2]
        };

        config = config with { SwitchMode = bytes.Length > 3 ? (LakeCfgSwitchMode?)bytes[3] : null };

        return config;
    }

    /// <summary>
    /// Serializes a LakeConfig to an array of bytes
    /// </summary>
    /// <param name="config">Config to serialize</param>
    /// <param name="configDataSize">Current config data size on the device</param>
    /// <param name="logger">Logger for error reporting</param>
    /// <returns>Resulting bytes, or null if error</returns>
    public static byte[]? TrySerializeLakeConfig(this LakeConfig config, int? configDataSize, ILogger logger)
    {
        if (configDataSize == null)
        {
            logger.Error("No current lake config value, likely attempted to write LakeConfig before reading");
            return null;
        }

        if (configDataSize > MaxConfigDataSize)
        {
            logger.Error("Firmware expects more data - {ConfigDataSize} than we know about, app update likely required", configDataSize);
            return null;
        }

        byte[] configBuffer =
        [
            (byte)config.FactoryReset,
            (byte)config.Charger,
            (byte)config.Tones,
            (byte)(config.SwitchMode ?? 0)
        ];

        return configBuffer.Take(configDataSize.Value).ToArray();
    }
}
