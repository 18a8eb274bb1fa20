/*
 * Describes a voice for telemetry. Equality and hash code use only SpeechEngine and VoiceName, so
 * DTOs that differ only in language, age or gender compare equal. Age and Gender serialize as enum
 * names.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SyreVan.Speech;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class TelemetryVoiceDto : IEquatable<TelemetryVoiceDto>
    {
        public string SpeechEngine { get; set; }
        public string VoiceName { get; set; }
        public string Language { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public VoiceAge Age { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public VoiceGender Gender { get; set; }

        public bool Equals(TelemetryVoiceDto other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other)) 
                return true;

            return SpeechEngine == other.SpeechEngine && VoiceName == other.VoiceName;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            if (ReferenceEquals(this, obj)) 
                return true;

            // The exact type check means an instance of a derived type never equals a base
            // instance through this overload.
            if (obj.GetType() != GetType()) 
                return false;

            return Equals((TelemetryVoiceDto) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the two identity fields by multiplying by 397 and XOR-ing; unchecked
                // lets the multiplication wrap instead of throwing.
                return ((SpeechEngine != null ? SpeechEngine.GetHashCode() : 0) * 397) ^ (VoiceName != null ? VoiceName.GetHashCode() : 0);
            }
        }
    }
}
