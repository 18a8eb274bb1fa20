/*
 * Tests that typed text flows through a TextProcessor into its predictor, speller, phrase replacer
 * and auto-completion, and how a TextContext splits text around the insertion point. The first two
 * tests type into an editing box with LearnWords on. Later queries on the same processor or
 * predictor show what was learnt from that typing. The remaining tests set auto-completion,
 * suggestion options or a context directly and check a single result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SpellChecker;
using SwiftKey;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Text.TextProcessing.TextReplacement;

namespace SyreVan.Text.Tests
{
    /// <summary>Job 3: typed text is predicted, spelled, auto-completed, auto-replaced and learnt.</summary>
    public class TextProcessingTests
    {
        /// <summary>
        /// Lets a plain list of AutoReplacement entries act as an IPhraseReplacer by passing the
        /// list and the typed text to AutoReplacer.GetReplacementPhrase, which also reports how
        /// much of the text is replaced.
        /// </summary>
        private class AutoReplacements : IPhraseReplacer
        {
            public readonly List<AutoReplacement> Items = new List<AutoReplacement>();

            public TextBase GetReplacementPhrase(string original, out int lengthReplaced)
            {
                return AutoReplacer.GetReplacementPhrase(Items, original, out lengthReplaced);
            }
        }

        internal static HunspellSpeller NewSpeller(params string[] words)
        {
            // Builds Hunspell dictionary text in memory: the word count on the first line, then
            // one word per line. For example, ("cat") gives "1\ncat\n".
            var dictionary = words.Length + "\n" + string.Join("\n", words) + "\n";
            return new HunspellSpeller(new MemoryStream(Encoding.UTF8.GetBytes(dictionary)),
                new MemoryStream(Encoding.UTF8.GetBytes("SET UTF-8\nTRY esianrtolcdugmphbyfvkwz\n")));
        }

        [Fact]
        public void TypedWordsAreLearntReplacedAndThenSuggestedAndSpelled()
        {
            var replacements = new AutoReplacements();
            replacements.Items.Add(new AutoReplacement { Original = "brb", Replacement = TextBase.FromString("be right back") });
            var textProcessor = new TextProcessor
            {
                Predictor = new WordFrequencyPredictor(),
                Speller = NewSpeller("hello", "help", "world", "word", "there", "be", "right", "back"),
                PhraseReplacer = replacements,
            };
            textProcessor.TextProcessorOptions.LearnWords = true;
            var controller = EditingTests.NewBox(out var box, null, textProcessor);
            var typed = new List<string>();
            // Records each TextReplacement reported as characters are typed, so the expansion of
            // "brb" can be seen as the last entry.
            controller.CharacterTyped += (s, e) => typed.Add(e.TextReplacement);

            EditingTests.Type(controller, "hello world hello there hello world brb ");

            Assert.EndsWith("world be right back ", box.Document.Text);
            Assert.Equal("be right back ", typed.Last());

            var suggestions = textProcessor.GetSuggestions(new TextContext(TextBase.FromString("hello ")), Capitalisation.InitialCase, 3);
            // Initial case capitalises each suggestion. The two words that followed "hello" in the
            // typed text come before "hello" itself.
            Assert.Equal(new[] { "World", "There", "Hello" }, suggestions.Select(s => s.Text));
            // "word" is in the speller dictionary but was never typed, so the predictor offers
            // only the learnt "world" for the prefix "wo".
            Assert.Equal(new[] { "world" }, textProcessor.GetSuggestions(new TextContext(TextBase.FromString("hello wo")), Capitalisation.LowerCase, 3).Select(s => s.Text));
            Assert.Equal("world", textProcessor.SuggestSpellings("wrold", false, 3).First().Text);
        }

        [Fact]
        public void AMisspelledWordOrANumberIsNotLearnt()
        {
            var predictor = new WordFrequencyPredictor();
            var textProcessor = new TextProcessor { Predictor = predictor, Speller = NewSpeller("cat") };
            textProcessor.TextProcessorOptions.LearnWords = true;

            // "dgo" is not in the one-word dictionary and "42" is a number, so only "cat" should
            // reach the predictor.
            EditingTests.Type(EditingTests.NewBox(out _, null, textProcessor), "cat dgo 42 ");

            Assert.True(predictor.QueryTerm("cat"));
            Assert.False(predictor.QueryTerm("dgo"));
            Assert.False(predictor.QueryTerm("42"));
        }

        [Fact]
        public void AutoCompleteReplacesThePartWordWithTheSuggestionWhenASeparatorIsTyped()
        {
            var textProcessor = new TextProcessor();
            var controller = EditingTests.NewBox(out var box, "an ele", textProcessor);

            // The prediction shown for the word being typed.
            textProcessor.AutoCompleteContext = new AutoCompleteContext(TextBase.FromString("elephant"), Capitalisation.LowerCase);
            // Typing a separator while an auto-complete context is set replaces the part word
            // "ele" with "elephant" and keeps the space.
            controller.Insert(" ");

            Assert.Equal("an elephant ", box.Document.Text);
        }

        [Fact]
        public void SuggestionsLeaveOutExceptedShortAndPunctuationWordsButKeepATypedNumberFirst()
        {
            var predictor = new WordFrequencyPredictor();
            // Frequencies are "at" three times, "attic" twice and "attack" once, plus a
            // punctuation-only token.
            predictor.Learn("at at at attic attic attack ...");
            var textProcessor = new TextProcessor { Predictor = predictor };
            textProcessor.TextProcessorOptions.MinimumSuggestionLength = 3;

            // "at" is shorter than the minimum of 3, "attack" is excepted even though the
            // exception is written "Attack", and "..." is punctuation, so only "attic" is left.
            var suggestions = textProcessor.GetSuggestions(new TextContext(TextBase.FromString("at")), Capitalisation.LowerCase, 5, except: new[] { "Attack" });
            Assert.Equal(new[] { "attic" }, suggestions.Select(s => s.Text));

            predictor.Learn("123456");
            textProcessor.TextProcessorOptions.MinimumSuggestionLength = 1;
            // The typed "12" was never learnt, but alwaysKeepFirstSuggestion keeps it ahead of the
            // learnt "123456".
            var numbers = textProcessor.GetSuggestions(new TextContext(TextBase.FromString("12")), Capitalisation.LowerCase, 5, alwaysKeepFirstSuggestion: true);
            Assert.Equal(new[] { "12", "123456" }, numbers.Select(s => s.Text));
        }

        [Fact]
        public void TheContextSplitsTheTextAroundTheInsertionPoint()
        {
            // The insertion point is at the end. The current sentence starts after "Hi." and keeps
            // its leading space, while the previous words do not.
            var context = new TextContext(TextBase.FromString("Hi. You are grea"));
            Assert.Equal("grea", context.CurrentWord);
            Assert.Equal("You are", context.PreviousWords);
            Assert.Equal(" You are grea", context.CurrentSentence);
            Assert.False(context.IsAtStartOfSentence);

            // Positions 5 to 9 of "one two three" select "wo t", so the end is exclusive. The
            // current word is the word holding the selection start.
            var middle = new TextContext(TextBase.FromString("one two three"), 5, 9);
            Assert.Equal("wo t", middle.SelectedText);
            Assert.Equal("two", middle.CurrentWord);
            Assert.Equal("two", middle.CurrentSymbolRun.Text);
        }
    }
}
