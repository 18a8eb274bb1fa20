// Stands in for the voice shop's listing entry (SyreVan.Shop.Shared.VoiceInfo): the members the program reads.
using SyreVan.Speech;

namespace SyreVan.Shop.Shared
{
    /// <summary>A voice as the voice shop lists it.</summary>
    public class VoiceInfo
    {
        public string Name { get; set; }

        public VoiceAge Age { get; set; }

        public VoiceGender Gender { get; set; }

        public string Language { get; set; }

        public string ProductKey { get; set; }

        public string PreviewUrl { get; set; }

        public string Description { get; set; }
    }
}
