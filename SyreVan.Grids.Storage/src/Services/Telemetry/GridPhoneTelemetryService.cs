/*
 * Tracks Bluetooth phone use per device address and turns it into one property dictionary per
 * address. Connect and call-start events store a UTC start time in _connectionBeginnings or
 * _callBeginnings. The matching disconnect or call-end adds the elapsed span to that address's DTO
 * and removes the start time. GetAndClearSessionData first ends open calls and connections at the
 * current time, then hands out the DTOs and starts an empty map. Access to the two start-time maps
 * is locked; the DTO map is not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Services.Telemetry.Deserializable;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public class GridPhoneTelemetryService
    {
        /// <summary>
        /// Replaced by GetAndClearSessionData. A DTO is created on the first connect, disconnect or
        /// call start for an address, using the settings given at that moment.
        /// </summary>
        private Dictionary<string, TelemetryBluetoothPhoneConnectionDto> _bluetoothPhoneConnectionDtos = new ();
        private readonly Dictionary<string, DateTime> _connectionBeginnings = new ();
        private readonly Dictionary<string, DateTime> _callBeginnings = new ();

        public void AggregateGridPhoneEvent(GridPhoneTelemetryEvent phoneTelemetryEvent, GridPhoneSettings settings, string address)
        {
            switch (phoneTelemetryEvent)
            {
                case GridPhoneTelemetryEvent.Connected:
                    PhoneConnected(address, settings);
                    break;
                case GridPhoneTelemetryEvent.Disconnected:
                    PhoneDisconnected(address, settings);
                    break;
                case GridPhoneTelemetryEvent.CallStart:
                    // The DTO is created here because PhoneCallEnd indexes the DTO map without
                    // checking for the address.
                    EnsureDtoExists(address, settings);
                    PhoneCallStarted(address);
                    break;
                case GridPhoneTelemetryEvent.CallEnd:
                    PhoneCallEnd(address);
                    break;
                case GridPhoneTelemetryEvent.SettingsChanged:
                    SettingsChanged(address, settings);
                    break;
                default:
                    // Any other enum value throws ArgumentException.
                    throw new ArgumentException("GridPhoneTelemetryEvent is unsupported");
            }
        }

        public IEnumerable<Dictionary<string, string>> GetAndClearSessionData()
        {
            EndConnections();
            // Select is deferred: ToDictionary runs when the caller enumerates, and it still reads
            // the DTOs of the map being replaced on the next line.
            IEnumerable<Dictionary<string, string>> sessionData = _bluetoothPhoneConnectionDtos.Values.Select(dto => dto.ToDictionary());
            _bluetoothPhoneConnectionDtos = new Dictionary<string, TelemetryBluetoothPhoneConnectionDto>();
            return sessionData;
        }

        private void PhoneConnected(string address, GridPhoneSettings settings)
        {
            EnsureDtoExists(address, settings);
            lock (_connectionBeginnings)
            {
                // A repeated connect overwrites the earlier start time, so only the latest
                // connection span is measured.
                _connectionBeginnings[address] = DateTime.UtcNow;
            }
        }

        private void PhoneDisconnected(string address, GridPhoneSettings settings)
        {
            EnsureDtoExists(address, settings);
            PhoneDisconnected(address);
        }

        private void PhoneDisconnected(string address)
        {
            lock (_connectionBeginnings)
            {
                // A disconnect with no recorded connect adds no duration, though the DTO has
                // already been created.
                if (_connectionBeginnings.ContainsKey(address))
                {
                    TimeSpan connectionDuration = DateTime.UtcNow - _connectionBeginnings[address];
                    _bluetoothPhoneConnectionDtos[address].ConnectionDurations.Add(connectionDuration);
                    _connectionBeginnings.Remove(address);
                }
            }
        }

        private void PhoneCallStarted(string address)
        {
            lock (_callBeginnings)
            {
                // A second call start before a call end keeps the first start time.
                if (!_callBeginnings.ContainsKey(address))
                {
                    _callBeginnings[address] = DateTime.UtcNow;
                }
            }
        }

        private void PhoneCallEnd(string address)
        {
            lock (_callBeginnings)
            {
                // A call end with no recorded start is ignored.
                if (_callBeginnings.ContainsKey(address))
                {
                    TimeSpan callDuration = DateTime.UtcNow - _callBeginnings[address];
                    _bluetoothPhoneConnectionDtos[address].CallDurations.Add(callDuration);
                    _callBeginnings.Remove(address);
                }
            }
        }

        private void EndConnections()
        {
            // Calls are ended before connections, and each duration runs to the current time.
            foreach (KeyValuePair<string, DateTime> activeCall in _callBeginnings)
            {
                PhoneCallEnd(activeCall.Key);
            }

            foreach (KeyValuePair<string, DateTime> connection in _connectionBeginnings)
            {
                PhoneDisconnected(connection.Key);
            }
        }

        private void EnsureDtoExists(string address, GridPhoneSettings settings)
        {
            if (!_bluetoothPhoneConnectionDtos.ContainsKey(address))
            {
                _bluetoothPhoneConnectionDtos[address] = new TelemetryBluetoothPhoneConnectionDto(settings);
            }
        }

        private void SettingsChanged(string address, GridPhoneSettings settings)
        {
            // A settings change for an address with no DTO yet is ignored; the DTO takes its
            // settings when it is created.
            if (!_bluetoothPhoneConnectionDtos.ContainsKey(address))
            {
                return;
            }

            // Phone mic and speaker is the inverse of IsScoServerEnabled, and voice-only means no
            // audio input device is set.
            _bluetoothPhoneConnectionDtos[address].PhoneMicAndSpeaker = !settings.IsScoServerEnabled;
            _bluetoothPhoneConnectionDtos[address].GridVoiceOnly = string.IsNullOrEmpty(settings.AudioInDevice);
            _bluetoothPhoneConnectionDtos[address].EchoCancellation = settings.EchoCancellation;
            _bluetoothPhoneConnectionDtos[address].AudioOutVolume = settings.AudioOutVolume;
        }
    }
}
