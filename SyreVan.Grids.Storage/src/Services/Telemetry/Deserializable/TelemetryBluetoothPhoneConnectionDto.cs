/*
 * Captures the phone settings at construction and starts two empty duration lists, one for
 * connections and one for calls.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class TelemetryBluetoothPhoneConnectionDto
    {
        public bool PhoneMicAndSpeaker { get; set; }
        public bool GridVoiceOnly { get; set; }
        public EchoCancellationLevel EchoCancellation { get; set; }
        public List<TimeSpan> ConnectionDurations { get; set; }
        public List<TimeSpan> CallDurations { get; set; }
        public int AudioOutVolume { get; set; }

        public TelemetryBluetoothPhoneConnectionDto(GridPhoneSettings settings)
        {
            // Phone audio counts as in use when the SCO server is disabled. GridVoiceOnly is true
            // when the audio input device is null or empty. These settings are copied once, so
            // later settings changes aren't reflected.
            PhoneMicAndSpeaker = !settings.IsScoServerEnabled;
            GridVoiceOnly = string.IsNullOrEmpty(settings.AudioInDevice);
            EchoCancellation = settings.EchoCancellation;
            ConnectionDurations = new List<TimeSpan>();
            CallDurations = new List<TimeSpan>();
            AudioOutVolume = settings.AudioOutVolume;
        }
    }
}
