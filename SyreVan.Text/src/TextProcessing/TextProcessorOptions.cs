/*
 * Holds the switches that TextProcessor and the symboliser read each time they run. Defaults are a
 * minimum suggestion length of 1 and spell-checked suggestions, with every other flag false.
 */
using System;

namespace SyreVan.Text.TextProcessing
{
    public class TextProcessorOptions
    {
        public TextProcessorOptions()
        {
            _minimumSuggestionLength = 1;
            SpellCheckSuggestions = true;
        }
        
	    public int MinimumSuggestionLength
        {
            get { return _minimumSuggestionLength; }
            set
            {
                // Values below 1 throw, so the length filter always has a positive threshold.
                if(value < 1)
                    throw new ArgumentOutOfRangeException();
                _minimumSuggestionLength = value;
            }
        }
        private bool SuggestLongerWords { get; set; }
        public bool SpellCheckSuggestions { get; set; }
        public bool Symbolise { get; set; }
        public bool SuggestOnlyWithSymbols { get; set; }
        public bool CensorSymbols { get; set; }
        public bool LearnWords { get; set; }

        private int _minimumSuggestionLength;
    }
}
