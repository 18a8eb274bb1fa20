/*
 * Looks up fixed facts about the voices in a static table keyed by the engine's voice name, such
 * as "Alan22k": a display name, a language, and a licence code built from the display name.
 * Lookups on an unknown name fall back to null or to the name itself. GetLanguageCode works on its
 * own, turning an ISO code into a .NET culture name.
 */
using System.Collections.Generic;
using System.Globalization;

namespace SyreVan.Speech.SpeechEngines.Voices;

/// <summary>The Welderia voices known to the program, by the engine's voice name.</summary>
internal static class WelderiaVoices
{
    /// <summary>
    /// Keys use the dictionary's default case-sensitive comparer, so "alan22k" finds nothing.
    /// </summary>
    private static readonly Dictionary<string, WelderiaVoice> _voices = new()
    {
        { "Alan22k", new WelderiaVoice("Alan", "British English") },
        { "Bethan22k", new WelderiaVoice("Bethan", "British English") },
        { "Connor22k", new WelderiaVoice("Connor", "British English") },
        { "Daisy22k", new WelderiaVoice("Daisy", "British English") },
        { "Ethan22k", new WelderiaVoice("Ethan", "US English") },
        { "Faith22k", new WelderiaVoice("Faith", "US English") },
        { "Gaspard22k", new WelderiaVoice("Gaspard", "French") },
        { "Helene22k", new WelderiaVoice("Helene", "French") },
        { "Jonas22k", new WelderiaVoice("Jonas", "German") },
        { "Katrin22k", new WelderiaVoice("Katrin", "German") },
        { "Lucia22k", new WelderiaVoice("Lucia", "Spanish") },
        { "Mateo22k", new WelderiaVoice("Mateo", "Spanish") },
    };

    /// <summary>The language of a voice, or null when the voice is not known.</summary>
    public static string GetLanguage(string name)
    {
        return _voices.TryGetValue(name, out var voice) ? voice.Language : null;
    }

    public static string GetDisplayName(string name)
    {
        // Unknown names come back unchanged, so "Zed22k" stays "Zed22k". A null name throws from
        // TryGetValue, here and in GetLanguage.
        return _voices.TryGetValue(name, out var voice) ? voice.DisplayName : name;
    }

    public static string GetLicenceCode(string name)
    {
        // "Alan22k" gives "Welderia_Alan", and an unknown "Zed22k" gives "Welderia_Zed22k".
        return "Welderia_" + GetDisplayName(name);
    }

    /// <summary>The culture of the engine's ISO language code ("en-GB", "en_GB"), or null.</summary>
    public static string GetLanguageCode(string languageIsoCode)
    {
        // Without this check, an empty code would reach GetCultureInfo and yield the invariant
        // culture, whose Name is empty.
        if (string.IsNullOrEmpty(languageIsoCode))
            return null;
        try
        {
            return CultureInfo.GetCultureInfo(languageIsoCode.Replace('_', '-')).Name;
        }
        catch (CultureNotFoundException)
        {
            return null;
        }
    }
}

internal class WelderiaVoice
{
    public WelderiaVoice(string displayName, string language)
    {
        DisplayName = displayName;
        Language = language;
    }

    public string DisplayName;
    public string Language;
}
