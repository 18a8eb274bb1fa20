/*
 * Checks the text object model through DocumentController and TextBase: building, sentence
 * splitting, substrings, XML round trips, deletion, boundary positions, break finding, parsing and
 * trimming. Tree.Dump gives each expected shape. In these dumps d, p, s and r nest as document,
 * paragraph, symbol run and text run, and s* marks a symbol run that carries a symbol.
 */
using System.Linq;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Xml.Serialization;

namespace SyreVan.Text.Tests
{
    /// <summary>Job 2: documents are built, cut up, searched and stored.</summary>
    public class DocumentTests
    {
        [Fact]
        public void ADocumentIsBuiltCutIntoSentencesAndStoredAndReadBack()
        {
            var document = DocumentController.CreateDocument("Hi there. How are you?\nFine");
            Assert.Equal("Hi there. How are you?\nFine", document.Text);
            // A new line starts a paragraph, so this text forms two paragraphs, yet
            // SplitIntoSentences keeps the new line at the end of the sentence before it.
            Assert.Equal(2, document.Children.Count);

            Assert.Equal(new[] { "Hi there.", "How are you?\n", "Fine" }, document.SplitIntoSentences().Select(s => s.Text));
            // Substring(3, 5) covers characters 3 to 7, the word "there", and comes back as its
            // single text run.
            Assert.Equal("r(there)", Tree.Dump(document.Substring(3, 5)));

            var word = DocumentController.CreateTextBase("ice cream", new LibrarySymbol("[lib]icecream.wmf"));
            document.Append(word);
            var xml = SerializationHelper.Serialize(document);
            var read = TextBaseDeserializer.Deserialize(xml);
            // The round trip must keep the content and also the picture reference of the appended
            // run's symbol.
            Assert.True(read.ContentEquals(document));
            Assert.Equal("[lib]icecream.wmf", read.GetChildren<SymbolRun>().Single(r => r.Symbol != null).Symbol.PictureReference);
        }

        [Fact]
        public void TheSignificantChildIsTheSmallestTextBaseThatKeepsTheContent()
        {
            // The result is the smallest node that holds the text: a text run for one plain word,
            // a symbol run once a symbol is attached, a paragraph for several words, and a
            // document when a new line makes two paragraphs.
            Assert.Equal("r(cat)", Tree.Dump(DocumentController.CreateTextBase("cat")));
            Assert.Equal("s*[r(cat)]", Tree.Dump(DocumentController.CreateTextBase("cat", new LibrarySymbol("[lib]cat.wmf"))));
            Assert.Equal("p[s[r(big)] s[r( )] s[r(cat)]]", Tree.Dump(TextBase.FromString("big cat")));
            Assert.Equal("d[p[s[r(a)]] p[s[r(\n)] s[r(b)]]]", Tree.Dump(TextBase.FromString("a\nb")));
        }

        [Fact]
        public void DeletingAcrossParagraphsMergesWhatIsLeft()
        {
            var document = DocumentController.CreateDocument("abc def\nghi");
            // The second argument is a length: 7 characters from index 2 remove "c def\ng" across
            // the break, and "ab" and "hi" join into one word.
            DocumentController.Delete(document, 2, 7);
            Assert.Equal("d[p[s[r(abhi)]]]", Tree.Dump(document));

            DocumentController.Delete(document, 0, 4);
            // Deleting everything still leaves one empty paragraph, symbol run and text run.
            Assert.Equal("d[p[s[r()]]]", Tree.Dump(document));
        }

        [Fact]
        public void APositionOnABoundaryBelongsToTheItemTheRequestAsksFor()
        {
            var document = DocumentController.CreateDocument("ab cd\nef");

            // After the space: the space itself, or the word that follows it.
            Assert.Equal(" ", document.GetChildAtIndex(3, GetInsertionPointRequest.Nonseparator).Text);
            Assert.Equal("cd", document.GetChildAtIndex(3, GetInsertionPointRequest.ItemBefore).Text);
            Assert.Equal("cd", document.GetChildAtIndex(3, GetInsertionPointRequest.ItemAfter).Text);
            // At the end of a paragraph: its last word, or the new line of the next.
            Assert.Equal("cd", document.GetChildAtIndex(5, GetInsertionPointRequest.ItemBefore).Text);
            Assert.Equal("\n", document.GetChildAtIndex(5, GetInsertionPointRequest.ItemAfter).Text);

            var cd = document.GetChildren<SymbolRun>().ElementAt(2);
            // In "ab cd\nef", cd is the third symbol run, after "ab" and the space, and starts at
            // 3. SkipOver from 5 passes the new line to 6, and SkipUntil from 0 stops on it at 5.
            Assert.Equal(3, document.GetPosition(cd));
            Assert.Equal("\n", TreeHelper.GetNext(cd, Direction.Forwards).Text);
            Assert.Equal(" ", TreeHelper.GetNext(cd, Direction.Backwards).Text);
            Assert.Equal(6, TreeHelper.SkipOver(document, 5, "\n", Direction.Forwards));
            Assert.Equal(5, TreeHelper.SkipUntil(document, 0, "\n", Direction.Forwards));
        }

        [Fact]
        public void BreaksAreFoundByWordSentenceAndParagraph()
        {
            const string text = "One two.  Three\nfour";
            // Words start at 0, 4, 10 and 16, with spaces at 8 and 9 and the new line at 15. So a
            // word step from 4 passes "two." and both spaces to 10, and the last paragraph runs
            // from 16 to the length, 20.
            Assert.Equal(4, text.GetNextBreak(0, Direction.Forwards, MoveInsertionPointUnit.Word));
            Assert.Equal(10, text.GetNextBreak(4, Direction.Forwards, MoveInsertionPointUnit.Word));
            Assert.Equal(10, text.GetNextBreak(4, Direction.Forwards, MoveInsertionPointUnit.Sentence));
            Assert.Equal(0, text.GetNextBreak(8, Direction.Backwards, MoveInsertionPointUnit.Sentence));
            Assert.Equal(16, text.GetNextBreak(19, Direction.Backwards, MoveInsertionPointUnit.Paragraph));
            Assert.Equal(text.Length, text.GetNextBreak(16, Direction.Forwards, MoveInsertionPointUnit.Paragraph));
        }

        [Fact]
        public void TextParsesIntoWordsAndSingleSeparators()
        {
            // Each space is its own separator item, and the apostrophe stays inside the word.
            Assert.Equal(new[] { "it's", " ", " ", "me", "\n" }, Text.ObjectModel.Text.Parse("it's  me\n").Select(t => t.Text));
            Assert.All(Text.ObjectModel.Text.Parse("a b"), t => Assert.Equal(t.Text == " ", t is SeparatorText));
        }

        [Fact]
        public void TrimRemovesOuterSpacesAndReplaceTextKeepsTheStructure()
        {
            var document = DocumentController.CreateDocument("  a b \n");
            document.Trim();
            Assert.Equal("a b", document.Text);

            var replaced = DocumentController.CreateTextBase("dog", new LibrarySymbol("[lib]dog.wmf")).ReplaceText("puppy");
            Assert.Equal("s*[r(puppy)]", Tree.Dump(replaced));
        }
    }
}
