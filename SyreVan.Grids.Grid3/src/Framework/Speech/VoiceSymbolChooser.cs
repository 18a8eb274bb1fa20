/*
 * Chooses a picture reference for a voice. One exact voice name has its own image, and
 * personalised voices get a logo. Every other voice gets a contact picture chosen by child or
 * other age and by female or non-female gender.
 */
using SyreVan.Shop.Shared;
using SyreVan.Speech;

namespace SyreVan.Grids.Grid3.Framework.Speech
{
    public class VoiceSymbolChooser
    {
        public static string GetPictureReference(VoiceInfo voice)
        {
            if (voice.Name == "Queen Elizabeth II")
            {
                return "[GRID3X]queen.wmf";
            }

            if (voice is SpeechVoiceInfo speechInfo && speechInfo.IsPersonalisedVoice)
            {
                return "[GRID3X]melmedex-logo.png";
            }

            if (voice.Age == VoiceAge.Child) return voice.Gender != VoiceGender.Female ? "[GRID3X]contact_3.wmf" : "[GRID3X]contact_9.wmf";
            return voice.Gender != VoiceGender.Female ? "[GRID3X]contact.wmf" : "[GRID3X]contact_6.wmf";
        }
    }
}
