using System;
using System.Collections.Generic;

namespace SyreVan.Speech.SpeechEngines
{
    /// <summary>What CereVoice voice files don't say about a voice: its age and its region.</summary>
    internal static class CereProcVoices
    {
        private static readonly HashSet<string> _childVoices = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Andrew", "Mairi", "Callum", "Isla",
        };

        private static readonly Dictionary<string, string> _regions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Andrew", "Scottish" }, { "Mairi", "Scottish" }, { "Callum", "Scottish" }, { "Isla", "Scottish" },
            { "Heather", "Scottish" }, { "Stuart", "Scottish" },
            { "Caitlin", "Irish" },
            { "Sarah", "English" }, { "William", "English" }, { "Giles", "English" },
            { "Jess", "English" }, { "Jack", "English" },
            { "Katherine", "American" }, { "Hannah", "American" }, { "Adam", "American" },
        };

        /// <summary>The gender given by a voice file's SEX field ("male", "female").</summary>
        public static VoiceGender GetVoiceGender(string sex)
        {
            switch ((sex ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "male":
                case "m":
                    return VoiceGender.Male;
                case "female":
                case "f":
                    return VoiceGender.Female;
                default:
                    return VoiceGender.Unknown;
            }
        }

        public static VoiceAge GetVoiceAgeFromName(string name)
        {
            return _childVoices.Contains(name ?? string.Empty) ? VoiceAge.Child : VoiceAge.Adult;
        }

        /// <summary>The region a voice speaks for, or an empty string when it is not known.</summary>
        public static string GetVoiceDisplayRegion(string name)
        {
            return _regions.TryGetValue(name ?? string.Empty, out var region) ? region : string.Empty;
        }
    }
}
