/*
 * Converts Windows Runtime Bluetooth types to and from the library's own types. Device information
 * becomes a name-and-id record, and the abstract write option maps to the native GATT write
 * option. A WinRT buffer is copied into a byte array, and a GATT write result's protocol error
 * byte becomes readable text. The methods are independent extension methods with no shared state.
 */
using SyreVan.LakeLib.Abstraction.Bluetooth;
using System;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Storage.Streams;

namespace SyreVan.LakeLib.Desktop.Bluetooth
{
    public static class SLBluetoothExtensions
    {
        /// <summary>
        /// Only the name and the id are passed on. Nothing else from the native DeviceInformation
        /// reaches the returned record.
        /// </summary>
        public static SLBluetoothDeviceInfo ToImmutableDeviceInfo(this DeviceInformation deviceInfo)
        {
            return new SLBluetoothDeviceInfo(deviceInfo.Name, deviceInfo.Id);
        }

        public static GattWriteOption ToNativeWriteOption(this SLGattWriteOption writeOption)
        {
            // Each member is mapped explicitly rather than cast. An SLGattWriteOption value
            // without a matching arm throws NotImplementedException instead of yielding some other
            // native option.
            return writeOption switch
            {
                SLGattWriteOption.WriteWithoutResponse => GattWriteOption.WriteWithoutResponse,
                SLGattWriteOption.WriteWithResponse => GattWriteOption.WriteWithResponse,
                _ => throw new NotImplementedException($"Unexpected gatt write option {writeOption}"),
            };
        }

        /// <summary>
        /// The array is sized from buffer.Length, so ReadBytes fills it with the buffer's whole
        /// content, and an empty buffer gives an empty array. The using declaration disposes the
        /// reader on return.
        /// </summary>
        public static byte[] ToBytes(this IBuffer buffer)
        {
            using var dataReader = DataReader.FromBuffer(buffer);
            var bytes = new byte[buffer.Length];
            dataReader.ReadBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// Forwards the result's nullable ProtocolError to the private lookup below, which is why
        /// that lookup takes a byte? rather than a byte.
        /// </summary>
        public static string GetProtocolErrorDescription(this GattWriteResult result)
        {
            return GetProtocolErrorDescription(result.ProtocolError);
        }

        private static string GetProtocolErrorDescription(byte? protocolErrorCode)
        {
            // Codes 0x00 through 0x11 map to fixed descriptions. Any other value falls to the last
            // arm, which formats the code as two hex digits; for example, 0x80 gives "Unknown
            // protocol error code: 80".
            return protocolErrorCode switch
            {
                0x00 => "Success: The operation was successful.",
                0x01 => "Invalid Handle: The attribute handle given was not valid on this server.",
                0x02 => "Read Not Permitted: The attribute cannot be read.",
                0x03 => "Write Not Permitted: The attribute cannot be written.",
                0x04 => "Invalid PDU: The attribute PDU was invalid.",
                0x05 => "Insufficient Authentication: The attribute requires authentication before it can be read or written.",
                0x06 => "Request Not Supported: The attribute server does not support the request received from the client.",
                0x07 => "Invalid Offset: The specified offset was past the end of the attribute.",
                0x08 => "Insufficient Authorization: The attribute requires authorization before it can be read or written.",
                0x09 => "Prepare Queue Full: The attribute server's prepare queue is full.",
                0x0A => "Attribute Not Found: No attribute found within the given attribute handle range.",
                0x0B => "Attribute Not Long: The attribute cannot be read or written using the Read Blob Request.",
                0x0C => "Insufficient Encryption Key Size: The encryption key size used for encrypting this link is insufficient.",
                0x0D => "Invalid Attribute Value Length: The attribute value length is invalid for the operation.",
                0x0E => "Unlikely Error: The attribute request that was requested has encountered an error that was unlikely, and therefore not handled in a better way.",
                0x0F => "Insufficient Encryption: The attribute requires encryption before it can be read or written.",
                0x10 => "Unsupported Group Type: The attribute type is not a supported grouping attribute as defined by a higher layer specification.",
                0x11 => "Insufficient Resources: Insufficient resources to complete the request.",
                _ => $"Unknown protocol error code: {protocolErrorCode:X2}",
            };
        }
    }
}
