/*
 * Describes one selectable voice: its display names, licence and licence code, capability flags,
 * language, gender, age, version and description. The setters are internal, so only this assembly
 * fills these values in. The internal Index links the voice back to the engine's voice list, where
 * 0 is the 'No Speech' entry.
 */
using System;
using SyreVan.Speech;

namespace SyreVan.SpeechLib;

public class Voice
{
    public string Id { get; internal set; }
    public string LongName { get; internal set; }
    public string CharacterName { get; internal set; }
    public Licence? Licence { get; internal set; }
    public string LicenceCode { get; internal set; }
    public bool CanChangeSpeed { get; internal set; }
    public bool CanChangePitch { get; internal set; }
    public bool CanChangeDevice { get; internal set; }
    public bool CanCreateWav { get; internal set; }
    public bool HasWordEvents { get; internal set; }
    public string LanguageCode { get; internal set; }
    public VoiceGender Gender { get; internal set; }
    public VoiceAge Age { get; internal set; }
    public int Version { get; internal set; }
    public string Description { get; internal set; }
    internal short Index { get; set; }

    public Voice()
    {
    }
}
