/*
 * Read-only view of one language setup: its language, pronunciation replacements and separate
 * public and private voice settings.
 */
using Newtonsoft.Json;
using SyreVan.Grids.Storage.Grid3.TranslationServices;
using System.Diagnostics.CodeAnalysis;

namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings;

public interface IUserLanguage
{
    string Language { get; }
    TextReplacementDictionary Pronunciations { get; }
    IVoiceSettings PublicVoice { get; }
    IVoiceSettings PrivateVoice { get;}
}
