/*
 * Reduces spoken words to counts. A null array counts as no words, and characters are summed over
 * word lengths only, so no separators are counted.
 */
using System.Linq;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class TelemetrySpeechEvent
    {
        public TelemetrySpeechEvent(string[] spokenWords)
        {
            var anonWords = spokenWords ?? new string[0];
            var characterCount = anonWords.Select(s => s.Length).Sum();

            WordCount = anonWords.Count();
            CharacterCount = characterCount;
        }

        public int WordCount { get; set; }
        public int CharacterCount { get; set; }
        public bool ContainsRecording { get; set; }
    }
}
