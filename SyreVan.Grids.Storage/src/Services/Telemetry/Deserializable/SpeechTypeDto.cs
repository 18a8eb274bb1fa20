/*
 * Collects the speech events of one category and derives statistics from them. WordCounts is a
 * histogram mapping a word count to how many events had that count. Means are rounded to three
 * places and return 0 instead of dividing by zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class SpeechTypeDto
    {
        public readonly Dictionary<int, int> WordCounts = new Dictionary<int, int>();
        private readonly List<TelemetrySpeechEvent> _speechEvents;
        private const int DecimalPlaceRounding = 3;

        public SpeechTypeDto()
        {
            _speechEvents = new List<TelemetrySpeechEvent>();
        }

        public void AddSpeechEvent(TelemetrySpeechEvent speechEvent)
        {
            _speechEvents.Add(speechEvent);

            // Increments an existing histogram bucket, otherwise creates it at 1.
            if (WordCounts.ContainsKey(speechEvent.WordCount))
            {
                WordCounts[speechEvent.WordCount] += 1;
                return;
            }
            
            WordCounts.Add(speechEvent.WordCount, 1);
        }

        public int SpeechEventCount => _speechEvents.Count;
        /// <summary>
        /// Both totals are recomputed from the stored events on every read.
        /// </summary>
        public int TotalWordCount => _speechEvents.Select(sa => sa.WordCount).Sum();
        private int TotalCharacterCount => _speechEvents.Select(sa => sa.CharacterCount).Sum();
        
        public double MeanCharsPerSpeechEvent 
            => SpeechEventCount == 0 ? 0 : Math.Round((double) TotalCharacterCount / SpeechEventCount, DecimalPlaceRounding);
        
        public double MeanWordsPerSpeechEvent
            => SpeechEventCount == 0 ? 0 : Math.Round((double)TotalWordCount / SpeechEventCount, DecimalPlaceRounding);
        
        /// <summary>
        /// For example, two events of 3 and 5 words with 40 characters in total give
        /// MeanWordsPerSpeechEvent 4, MeanCharsPerSpeechEvent 20 and MeanCharsPerWord 5.
        /// </summary>
        public double MeanCharsPerWord 
            => TotalWordCount == 0 ? 0 : Math.Round((double) TotalCharacterCount / TotalWordCount, DecimalPlaceRounding);
        public bool ContainsRecording
            => _speechEvents.Any(c => c.ContainsRecording);
    }
}
