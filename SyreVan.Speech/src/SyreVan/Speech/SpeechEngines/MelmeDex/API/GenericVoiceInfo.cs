/*
 * Holds the voice details that VoiceCache serialises to JSON .info files and reads back; its
 * string properties start as null, with the null-forgiving operator satisfying nullable checks,
 * until deserialisation sets them.
 */
using SyreVan.Speech.MelmeDex;
namespace SyreVan.Speech.SpeechEngines.MelmeDex.API
{
    internal class GenericVoiceInfo : IGenericVoiceInfo
    {
        public string Id { get; set; } = null!;
        public int Version { get; set; }
        public string Name { get; set; } = null!;
        public string Description { get; set; } = null!;
        public string Locale { get; set; } = null!;
        public VoiceGender Gender { get; set; }
        public VoiceAge Age { get; set; }
    }
}
