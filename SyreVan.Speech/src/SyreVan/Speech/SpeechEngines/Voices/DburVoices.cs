/*
 * Holds a fixed table of six voices keyed by name, filled on the first lookup. GetVoice returns
 * the matching voice, or null for an unknown name.
 */
using System.Collections.Generic;

namespace SyreVan.Speech.SpeechEngines.Voices;

internal static class DburVoices
{
    private static Dictionary<string, DburVoice> _voices = new();

    public static DburVoice? GetVoice(string key)
    {
        // The outer count check skips locking once the table is filled, and the inner recheck
        // stops two threads from both adding entries, which would throw ArgumentException on the
        // duplicate keys.
        if (_voices.Count == 0)
        {
            lock (_voices)
            {
                if (_voices.Count == 0)
                {
                    _voices.Add("Noam", new DburVoice("DBNOM", "he-IL", "Hebrew", VoiceAge.Child, VoiceGender.Male));
                    _voices.Add("Noa", new DburVoice("DBNOA", "he-IL", "Hebrew", VoiceAge.Child, VoiceGender.Female));
                    _voices.Add("Matan", new DburVoice("DBMAT", "he-IL", "Hebrew", VoiceAge.Child, VoiceGender.Male));
                    _voices.Add("Mor", new DburVoice("DBMOR", "he-IL", "Hebrew", VoiceAge.Child, VoiceGender.Female));
                    _voices.Add("Fadi", new DburVoice("DBFAD", "ar-IL", "Arabic", VoiceAge.Child, VoiceGender.Male));
                    _voices.Add("Muna", new DburVoice("DBMUN", "ar-IL", "Arabic", VoiceAge.Child, VoiceGender.Female));
                }
            }
        }
        lock (_voices)
        {
            // Keys use the default case-sensitive comparer, so "noa" returns null while "Noa"
            // matches.
            _voices.TryGetValue(key, out var voice);

            return voice;
        }
    }
}

/// <summary>
/// The constructor takes age before gender, the reverse of the field order.
/// </summary>
internal class DburVoice
{
    public DburVoice(string licenceCode, string languageCode, string language, VoiceAge age, VoiceGender gender)
    {
        LicenceCode = licenceCode;
        LanguageCode = languageCode;
        Language = language;
        Gender = gender;
        Age = age;
    }

    public string LicenceCode;
    public string LanguageCode;
    public string Language;
    public VoiceGender Gender;
    public VoiceAge Age;
}
