/*
 * Flattens a phone connection DTO into string properties for telemetry. Durations are averaged by
 * ticks. The echo cancellation and grid-voice fields report Disabled when the phone-audio or
 * grid-voice settings make them inapplicable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public static class TelemetryDtoExtensions
    {
        /// <summary>
        /// Returns TimeSpan.Zero for an empty list. Otherwise it averages the ticks as a double and
        /// truncates back to whole ticks; for example, 1 s and 2 s give 1.5 s.
        /// </summary>
        public static TimeSpan AverageDuration(List<TimeSpan> durations)
        {
            return durations.Count == 0 
                       ? TimeSpan.Zero 
                       : new TimeSpan((long)durations.ConvertAll(t => t.Ticks).Average());
        }

        public static Dictionary<string, string> ToDictionary(this TelemetryBluetoothPhoneConnectionDto bluetoothPhoneConnectionDto)
        {
            // GridVoiceOnly reads Disabled whenever phone audio is in use, regardless of the
            // stored flag. The connection and call counts are the lengths of the duration lists.
            return new Dictionary<string, string>
            {
                {"UsingPhoneAudio", bluetoothPhoneConnectionDto.PhoneMicAndSpeaker.ToString()},
                {"GridVoiceOnly", bluetoothPhoneConnectionDto.PhoneMicAndSpeaker ? "Disabled" : bluetoothPhoneConnectionDto.GridVoiceOnly.ToString()},
                {"EchoCancellation", EchoCancellationString(bluetoothPhoneConnectionDto)},
                {"AverageConnectionDuration", AverageDuration(bluetoothPhoneConnectionDto.ConnectionDurations).ToString()},
                {"NumberOfConnectionsMade", bluetoothPhoneConnectionDto.ConnectionDurations.Count.ToString()},
                {"AveragePhoneCallDuration", AverageDuration(bluetoothPhoneConnectionDto.CallDurations).ToString()},
                {"NumberOfCallsMade", bluetoothPhoneConnectionDto.CallDurations.Count.ToString()},
                {"Volume", bluetoothPhoneConnectionDto.AudioOutVolume.ToString()},
            };
        }

        public static string EchoCancellationString(this TelemetryBluetoothPhoneConnectionDto bluetoothPhoneConnectionDto)
        {
            // Disabled when phone audio or GridVoiceOnly is set. Otherwise None maps to Off,
            // Conservative to Low, Moderate to Medium and Aggressive to High, and any other level
            // to its enum name.
            return bluetoothPhoneConnectionDto.PhoneMicAndSpeaker || bluetoothPhoneConnectionDto.GridVoiceOnly
                       ? "Disabled"
                       : bluetoothPhoneConnectionDto.EchoCancellation switch
                         {
                             EchoCancellationLevel.None => "Off",
                             EchoCancellationLevel.Conservative => "Low",
                             EchoCancellationLevel.Moderate => "Medium",
                             EchoCancellationLevel.Aggressive => "High",
                             _ => bluetoothPhoneConnectionDto.EchoCancellation.ToString()
                         };
        }
    }
}
