namespace SyreVan.Speech
{
    /// <summary>
    /// The age of a speech voice. The callers name "not given" in more than one way; those names are
    /// aliases of one member.
    /// </summary>
    public enum VoiceAge
    {
        NotSpecified = 0,
        Unknown = NotSpecified,
        Unspecified = NotSpecified,
        Child,
        Teenager,
        Twenties,
        Adult,
        Senior,
    }
}
