namespace SyreVan.Speech.MelmeDex
{
    /// <summary>A MelmeDex catalogue voice, as stored beside its downloaded model.</summary>
    public interface IGenericVoiceInfo
    {
        string Id { get; }
        int Version { get; }
        string Name { get; }
        string Description { get; }
        string Locale { get; }
        VoiceGender Gender { get; }
        VoiceAge Age { get; }
    }
}
