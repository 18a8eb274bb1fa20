/*
 * Stands in for a mobile phone reached over Bluetooth (a device): its hands-free audio gateway
 * (FakeHandsFreePhone), phonebook server and message server (FakeObexPhone), which the PC reaches through
 * the Bluetooth stand-in of stubs/InTheHand.Net.Personal. The phone listens on this machine's loopback
 * network at Endpoint, the value its setting SYREVAN_BLUETOOTH_PHONE takes: each connection opens with
 * "CONNECT <address> <service class UUID>", which it takes ("OK") when the address is its own and it offers
 * the service, and refuses otherwise; the connection then carries that service's RFCOMM stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;

namespace BluetoothPhone
{
    public sealed class SimulatedPhone : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly List<Socket> _connections = new List<Socket>();

        public SimulatedPhone(BluetoothAddress address, int port = 0)
        {
            Address = address;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public BluetoothAddress Address { get; }

        public FakeHandsFreePhone HandsFree { get; } = new FakeHandsFreePhone();

        public FakeObexPhone Phonebook { get; } = new FakeObexPhone(FakeObexPhone.PhonebookTarget);

        public FakeObexPhone Messages { get; } = new FakeObexPhone(FakeObexPhone.MessageAccessTarget);

        /// <summary>Where the phone listens, as its setting names it: "localhost:port".</summary>
        public string Endpoint => $"localhost:{((IPEndPoint)_listener.LocalEndpoint).Port}";

        /// <summary>A contact the phone's phonebook holds.</summary>
        public void AddContact(string name, string number) =>
            Append("telecom/pb.vcf", $"BEGIN:VCARD\r\nVERSION:3.0\r\nFN:{name}\r\nN:{name}\r\nTEL:{number}\r\nEND:VCARD\r\n");

        /// <summary>A call in the phone's call history: DIALED, RECEIVED or MISSED.</summary>
        public void AddCall(string type, string number, DateTime time) =>
            Append("telecom/cch.vcf", $"BEGIN:VCARD\r\nVERSION:3.0\r\nFN:\r\nTEL:{number}\r\nX-IRMC-CALL-DATETIME;{type}:{time:yyyyMMddTHHmmss}\r\nEND:VCARD\r\n");

        /// <summary>A text that has come to the phone's inbox.</summary>
        public PhoneMessage Receive(string number, string text, DateTime time)
        {
            var message = new PhoneMessage { Number = number, Text = text, Time = time };
            lock (Messages)
                Messages.Messages.Add(message);
            return message;
        }

        /// <summary>Starts listening for the PC's connections.</summary>
        public SimulatedPhone Start()
        {
            _listener.Start();
            _ = AcceptAsync();
            return this;
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_connections)
                _connections.ForEach(c => c.Dispose());
        }

        private void Append(string name, string vCard)
        {
            lock (Phonebook)
                Phonebook.Objects[name] = (Phonebook.Objects.TryGetValue(name, out var vCards) ? vCards : "") + vCard;
        }

        private FakePhoneLink Service(Guid service)
        {
            if (service == BluetoothService.Handsfree || service == BluetoothService.HandsfreeAudioGateway)
                return HandsFree;
            if (service == BluetoothService.PhonebookAccessPse)
                return Phonebook;
            return service == BluetoothService.MessageAccessServer ? Messages : null;
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = await _listener.AcceptSocketAsync();
                }
                catch (Exception e) when (e is SocketException or ObjectDisposedException)
                {
                    return; // stopped
                }
                lock (_connections)
                    _connections.Add(socket);
                _ = Task.Run(() => Serve(socket));
            }
        }

        private void Serve(Socket socket)
        {
            using var stream = new NetworkStream(socket, true);
            try
            {
                var request = ReadLine(stream).Split(' ');
                var link = request.Length == 3 && request[0] == "CONNECT" && BluetoothAddress.TryParse(request[1], out var address) && address == Address &&
                           Guid.TryParse(request[2], out var service) ? Service(service) : null;
                if (link == null)
                {
                    stream.Write(Encoding.ASCII.GetBytes("REFUSED\n"));
                    return;
                }
                stream.Write(Encoding.ASCII.GetBytes("OK\n"));
                link.Attach(stream);
                var buffer = new byte[4096];
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    link.Write(buffer, 0, count);
            }
            catch (Exception e) when (e is IOException or ObjectDisposedException)
            {
                // the PC has gone
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int character;
            while ((character = stream.ReadByte()) >= 0 && character != '\n')
                line.Append((char)character);
            return line.ToString();
        }
    }
}
