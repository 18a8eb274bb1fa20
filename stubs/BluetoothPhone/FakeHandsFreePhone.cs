/*
 * Stands in for a mobile phone's hands-free audio gateway (a device, reached over Bluetooth).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BluetoothPhone
{
    /// <summary>
    /// A phone as a hands-free audio gateway: it answers the AT commands of the service level
    /// connection and of call control, and reports its call indicators (+CIEV) as calls are
    /// dialled, ring, are answered and end.
    /// </summary>
    public class FakeHandsFreePhone : FakePhoneLink
    {
        // ThreeWayCalling | EchoCancelling | InBandRingTone | CallRejection | EnhancedCallStatus |
        // EnhancedCallControl | ExtendedErrorResultCodes | CodecNegotiation
        public const int Features = 0x3EB;

        private static readonly string[] Indicators = { "service", "call", "callsetup", "callheld", "signal", "roam", "battchg" };
        private readonly int[] _values = { 1, 0, 0, 0, 4, 0, 3 };
        private readonly StringBuilder _line = new StringBuilder();
        private bool _extendedErrors;
        private string _callNumber;

        public List<string> Commands { get; } = new List<string>();

        public string Dialled { get; private set; }

        /// <summary>The number of the call under way (dialled, ringing or answered); null when there is none.</summary>
        public string CallNumber => _callNumber;

        /// <summary>A command this phone does not know: it answers a plain ERROR, as 27.007 has it even with +CME ERROR codes on.</summary>
        public string Unknown { get; set; }

        /// <summary>A call comes in: the call setup indicator goes to 1, then the phone rings with the caller's number.</summary>
        public void Ring(string number)
        {
            lock (this)
            {
                _callNumber = number;
                SetIndicator("callsetup", 1);
                Reply("RING", $"+CLIP: \"{number}\",129");
            }
        }

        protected override void Received(byte[] data)
        {
            _line.Append(Encoding.UTF8.GetString(data));
            int end;
            while ((end = _line.ToString().IndexOf('\r')) >= 0)
            {
                var command = _line.ToString(0, end).Trim();
                _line.Remove(0, end + 1);
                if (command.Length > 0)
                    Execute(command);
            }
        }

        private void Execute(string command)
        {
            Commands.Add(command);
            if (command == Unknown)
                Reply("ERROR");
            else if (command.StartsWith("AT+BRSF="))
                Reply($"+BRSF: {Features}", "OK");
            else if (command == "AT+CIND=?")
                Reply("+CIND: " + string.Join(",", Indicators.Select(i => $"(\"{i}\",({(i == "callsetup" ? "0-3" : i == "callheld" ? "0-2" : i == "signal" || i == "battchg" ? "0-5" : "0,1")}))")), "OK");
            else if (command == "AT+CIND?")
                Reply("+CIND: " + string.Join(",", _values), "OK");
            else if (command == "AT+CMEE=1")
            {
                _extendedErrors = true;
                Reply("OK");
            }
            else if (command.StartsWith("AT+BAC=") || command.StartsWith("AT+BCS=") || command.StartsWith("AT+CMER=") || command == "AT+CCWA=1" || command == "AT+CLIP=1")
                Reply("OK");
            else if (command.StartsWith("ATD") && command.EndsWith(";") && Value("call") == 0 && Value("callsetup") == 0)
            {
                Dialled = _callNumber = command.Substring(3, command.Length - 4);
                Reply("OK");
                SetIndicator("callsetup", 2);
                SetIndicator("callsetup", 3);
            }
            else if (command == "ATA" && Value("callsetup") == 1)
            {
                Reply("OK");
                SetIndicator("call", 1);
                SetIndicator("callsetup", 0);
            }
            else if ((command == "AT+CHUP" || command == "ATH") && (Value("call") == 1 || Value("callsetup") != 0))
            {
                Reply("OK");
                if (Value("call") == 1)
                    SetIndicator("call", 0);
                if (Value("callsetup") != 0)
                    SetIndicator("callsetup", 0);
                _callNumber = null;
            }
            else if (command == "AT+CLCC")
            {
                if (_callNumber != null)
                    Reply($"+CLCC: 1,{(Value("callsetup") == 1 ? 1 : 0)},{(Value("call") == 1 ? 0 : Value("callsetup") == 1 ? 4 : 3)},0,0,\"{_callNumber}\",129", "OK");
                else
                    Reply("OK");
            }
            else
                Reply(_extendedErrors ? "+CME ERROR: 3" : "ERROR"); // operation not allowed
        }

        private int Value(string indicator) => _values[Array.IndexOf(Indicators, indicator)];

        private void SetIndicator(string indicator, int value)
        {
            var index = Array.IndexOf(Indicators, indicator);
            _values[index] = value;
            Reply($"+CIEV: {index + 1},{value}");
        }

        private void Reply(params string[] lines)
        {
            foreach (var line in lines)
                Send(Encoding.UTF8.GetBytes("\r\n" + line + "\r\n"));
        }
    }
}
