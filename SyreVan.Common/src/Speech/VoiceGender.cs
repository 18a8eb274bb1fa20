namespace SyreVan.Speech
{
    /// <summary>
    /// The gender of a speech voice. The callers name "not given" in more than one way; those names
    /// are aliases of one member.
    /// </summary>
    public enum VoiceGender
    {
        NotSet = 0,
        Unknown = NotSet,
        Unspecified = NotSet,
        Male,
        Female,
        Neutral,
    }
}
