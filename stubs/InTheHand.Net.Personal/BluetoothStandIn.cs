/*
 * Stands in for the Bluetooth radio when the setting SYREVAN_BLUETOOTH_PHONE (an environment variable,
 * "host:port") names a Bluetooth device's stand-in on this machine, such as stubs/BluetoothPhone. A
 * connection to a service of a device is then a TCP connection to that stand-in, opened with the line
 * "CONNECT <device address> <service class UUID>": the stand-in answers "OK" when it is that device and
 * offers that service, as an RFCOMM connection is made, and anything else refuses it; the bytes that
 * follow are the RFCOMM stream. The device is taken as paired. Without the setting, the radio is used.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothStandIn
    {
        public const string Setting = "SYREVAN_BLUETOOTH_PHONE";

        /// <summary>Whether the setting names a device's stand-in, which connections then go to in place of the radio.</summary>
        public static bool IsActive => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(Setting));

        /// <summary>Opens a connection to a service of the device, through its stand-in; refused as the radio refuses it.</summary>
        public static async Task<Socket> ConnectAsync(BluetoothAddress address, Guid service)
        {
            var endpoint = Environment.GetEnvironmentVariable(Setting);
            var colon = endpoint?.LastIndexOf(':') ?? -1;
            if (colon <= 0 || !int.TryParse(endpoint.Substring(colon + 1), out var port))
                throw new InvalidOperationException($"{Setting} must name the device's stand-in as host:port, not \"{endpoint}\"");

            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                await socket.ConnectAsync(endpoint.Substring(0, colon), port);
                await socket.SendAsync(Encoding.ASCII.GetBytes($"CONNECT {address:C} {service}\n"), SocketFlags.None);
                var answer = new StringBuilder();
                var character = new byte[1];
                while (await socket.ReceiveAsync(character, SocketFlags.None) == 1 && character[0] != '\n')
                    answer.Append((char)character[0]);
                if (answer.ToString() != "OK")
                    throw new SocketException((int)SocketError.ConnectionRefused);
                return socket;
            }
            catch
            {
                socket.Dispose();
                throw;
            }
        }
    }
}
