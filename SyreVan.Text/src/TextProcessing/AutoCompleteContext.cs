/*
 * Pairs a suggested text with a Capitalisation value, both fixed at construction.
 * TextProcessor.AutoComplete uses Suggestion to replace the part of the current word typed so far.
 */
using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.TextProcessing
{
    public class AutoCompleteContext
    {
        public TextBase Suggestion { get; private set; }
        public Predictor.Capitalisation Capitalisation { get; private set; }

        public AutoCompleteContext(TextBase suggestion, Predictor.Capitalisation capitalisation)
        {
            Suggestion = suggestion;
            Capitalisation = capitalisation;
        }
    }
}
