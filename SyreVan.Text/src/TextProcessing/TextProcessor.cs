/*
 * Gathers the text services used while typing: prediction, spelling, phrase and word replacement,
 * and symbol lookup, held as settable properties and checked for null where they are used here.
 * When a word is completed, a phrase replacement is tried first, then a single-word replacement,
 * and only when neither applies is the word passed on to be learned. GetSuggestions chains the
 * predictor with removal of excluded words, a length filter and a punctuation filter. It then
 * turns each text into a document and, if enabled, symbolises it. Symbolising runs lazily up to
 * the requested count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Text.TextProcessing.Speller;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Text.TextProcessing.TextReplacement;

namespace SyreVan.Text.TextProcessing
{
    public class TextProcessor
    {
        public IPictureSearchService PictureSearchService { get; set; }
        public IPredictor Predictor { get; set; }
        private ISpeller _speller;
        public event EventHandler SpellerChanged;
        public ISpeller Speller
        {
            get
            {
                return _speller;
            }
            set
            {
                _speller = value;
                // Raised on every assignment, even when the same speller is set again.
                SpellerChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public AutoCompleteContext AutoCompleteContext { get; set; }
        public IPhraseReplacer PhraseReplacer { get; set; }
        public IWordReplacer WordReplacer { get; set; }
        public Dictionary<string, string> SmallWordList { get; set; }
        public TextProcessorOptions TextProcessorOptions { get; private set;}

        public TextProcessor()
        {
            TextProcessorOptions = new TextProcessorOptions();
        }

        // Note this fucntion is only called when a word is completed, and there is another letter afterwards eg "hello!" or "you?" 
        // It is NOT called when "hello" is entered, as the full-stop might not have been entered yet when the word "hello" was completed.
        // Similarly, it is not called when the sentence changes without the word changing - for instance when the word "hello." is 
        // completed with a full-stop, then a second full-stop is added
        internal void OnWordCompleted(TextContext textContext, Action<TextContext, int, object, bool> replaceWord, ref string insertedText)
        {
            // Replacement needs a callback. Without one, the method goes straight to the learning
            // step.
            if (replaceWord != null)
            {
                int lengthReplacement = 0;

                // Text replacements
                TextBase replacementPhrase = PhraseReplacer == null ? null : PhraseReplacer.GetReplacementPhrase(textContext.TextToInsertionPoint, out lengthReplacement);
                string replacementText = null;
                if (replacementPhrase != null)
                {
                    replacementText = replacementPhrase.Text;
                }
                else
                {
                    string originalText = textContext.CurrentWordToInsertionPoint;
                    replacementText = (WordReplacer != null) ? WordReplacer.GetReplacementWord(originalText) : null;
                    // A word replacement always covers exactly the part of the current word typed
                    // so far.
                    lengthReplacement = originalText.Length;
                }
                if (replacementText != null)
                {
                    // The phrase object is passed when there is one, otherwise the replacement
                    // string. This path passes true as the last argument, while AutoComplete
                    // passes false.
                    replaceWord(textContext, lengthReplacement, replacementPhrase ?? (object)replacementText, true);

                    // Update the inserted text since we've changed it
                    lengthReplacement = Math.Min(lengthReplacement, insertedText.Length);
                    insertedText = insertedText.Substring(0, insertedText.Length - lengthReplacement) + replacementText;
                    // Returning here means a replaced word is never learned.
                    return;
                }
            }
            OnWordCompleted(textContext);
        }

        public void OnWordCompleted(TextContext textContext)
        {
            // Learning requires LearnWords and a predictor. The learned text is the previous
            // words, a space and the word, so with no previous words it starts with a space.
            if (TextProcessorOptions.LearnWords && Predictor != null)
            {
                var word = textContext.CurrentWordToInsertionPoint;
                if (IsSpelledCorrectly(word))
                {
                    Predictor.Learn(textContext.PreviousWords + " " + word);
                }
            }
        }

        internal void AutoComplete(TextContext textContext, Action<TextContext, int, object, bool> replaceWord)
        {
            // Acts only when a suggestion has been stored. It replaces just the typed part of the
            // word, not the whole current word.
            if (replaceWord != null && AutoCompleteContext != null)
            {
                string originalText = textContext.CurrentWordToInsertionPoint;
                if (originalText != AutoCompleteContext.Suggestion.Text) // allows dictionary prediction to complete on punctuation
                    replaceWord(textContext, originalText.Length, AutoCompleteContext.Suggestion, false);
            }
        }

        public IEnumerable<TextBase> GetSuggestions(TextContext context, Capitalisation capitalisation, int maxSuggestions,
            IEnumerable<string> except = null, bool alwaysKeepFirstSuggestion = false, IEqualityComparer<string> comparer = null)
        {
            if(context == null || Predictor == null)
                return Enumerable.Empty<TextBase>();
            
            // except is materialised once, so the Count and Contains calls below do not enumerate
            // the caller's sequence again.
            except = (except == null) ? new string[0] : except.ToArray();

            // Asks for ten times the wanted count plus the number of excluded words, because later
            // filters drop entries. For example, 5 wanted and 2 excluded requests 52. Results are
            // ordered by probability, highest first.
            var suggestionsTexts = Predictor.GetSuggestions(context.PreviousWords, context.CurrentWord, maxSuggestions * 10 + except.Count(), capitalisation)
                .OrderByDescending(p => p.Probability).Select(s => s.Text);

            // When alwaysKeepFirstSuggestion is set and the current word is all digits, that word
            // is moved to the front with its other occurrences removed. It also bypasses the
            // symbol-only filter, though the minimum-length filter can still drop it.
            var alwaysKeep = (alwaysKeepFirstSuggestion && context.CurrentWord.ToCharArray().All(char.IsDigit)) ?
                context.CurrentWord : null;
            if (alwaysKeep != null)
                suggestionsTexts = new[] { context.CurrentWord }.Concat(suggestionsTexts.Except(new[] { context.CurrentWord }));
            // Comparison defaults to case-insensitive ordinal.
            if (except.Any())
                suggestionsTexts = RemoveWords(suggestionsTexts, except, alwaysKeepFirstSuggestion, comparer ?? StringComparer.OrdinalIgnoreCase);
            suggestionsTexts = FilterShortWords(suggestionsTexts);
            suggestionsTexts = FilterSpellings(suggestionsTexts, alwaysKeep);

            return SymboliseSuggestions(suggestionsTexts, alwaysKeep).Take(maxSuggestions);
        }

        public IEnumerable<TextBase> SuggestSpellings(string word, bool phonetic, int maxSuggestions)
        {
            if (Speller == null)
                return Enumerable.Empty<TextBase>();

            // The speller is asked for twice the count so that the length filter still leaves
            // enough. This path has no punctuation filter.
            var suggestionsTexts = Speller.SuggestWords(word, maxSuggestions * 2, phonetic);
            suggestionsTexts = FilterShortWords(suggestionsTexts);
            return SymboliseSuggestions(suggestionsTexts, null).Take(maxSuggestions);
        }
        
        private IEnumerable<string> RemoveWords(IEnumerable<string> suggestions, IEnumerable<string> except, bool alwaysKeepFirstSuggestion, IEqualityComparer<string> comparer)
        {
            // With the flag set, the first entry is kept even if it is excluded. For example, a,
            // b, c with a and b excluded gives a, c.
            int toSkip = alwaysKeepFirstSuggestion ? 1 : 0;
            return suggestions.Take(toSkip).Concat(suggestions.Skip(toSkip).Where(s => !except.Contains(s, comparer)));
        }

        private IEnumerable<string> FilterShortWords(IEnumerable<string> suggestions)
        {
            // A minimum of 1 disables the filter. Otherwise shorter texts are dropped, so a
            // minimum of 3 drops "to" and keeps "the".
            return suggestions.Where(x => TextProcessorOptions.MinimumSuggestionLength == 1 || x.Length >= TextProcessorOptions.MinimumSuggestionLength);
        }

        private IEnumerable<TextBase> SymboliseSuggestions(IEnumerable<string> suggestions, string alwaysKeep)
        {
            var suggestionsAsDocuments = suggestions.Select(s => DocumentController.CreateDocument(s));
            if (PictureSearchService != null && TextProcessorOptions.Symbolise)
            {
                // Symbolise runs first for every document, attaching symbols even when
                // SuggestOnlyWithSymbols is off. A document with no symbol stays only if that
                // option is off or its text is the kept word.
                suggestionsAsDocuments = suggestionsAsDocuments.Where(d => DocumentSymboliser.Symbolise(d, this) ||
                                                                           !TextProcessorOptions.SuggestOnlyWithSymbols ||
                                                                           d.Text == alwaysKeep);
            }
            return suggestionsAsDocuments.Select(d => DocumentController.ExtractSignificantChild(d));
        }

        private IEnumerable<string> FilterSpellings(IEnumerable<string> suggestions, string alwaysKeep)
        {
            // Drops suggestions made entirely of punctuation characters.
            return suggestions.Where(x => !x.ToCharArray().All(c => Characters.IsPunctuation(c)));
        }

        private bool IsSpelledCorrectly(string word)
        {
            // Digit-only words count as not correct, so they are never learned. Without spell
            // checking or a speller, every other word passes.
            bool allNumbers = word.ToCharArray().All(char.IsDigit);
            return !allNumbers && (!TextProcessorOptions.SpellCheckSuggestions || Speller == null || Speller.IsSpelledCorrectly(word));
        }
    }
}
