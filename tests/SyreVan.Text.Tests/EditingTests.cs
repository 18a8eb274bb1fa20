/*
 * Drives a SymbolTextBoxViewModel's Controller as a user would, typing one character at a time
 * before moving, selecting, formatting, cutting, pasting, setting symbols and undoing. After each
 * step it checks the tree, the text or the insertion point. The clipboard is a process-wide
 * service, and the symbolising tests reuse NewBox and Type with a TextProcessor of their own.
 */
using System.Linq;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Text.Tests
{
    /// <summary>Job 1: symbol text is edited through the controller of a symbol text box.</summary>
    public class EditingTests
    {
        /// <summary>
        /// xUnit constructs this class once per test, so each test first registers a new in-memory
        /// clipboard in the global ServiceContainer.
        /// </summary>
        public EditingTests()
        {
            ServiceContainer.GlobalInstance.AddService<IClipboardService>(new InMemoryClipboard());
        }

        /// <summary>
        /// Builds a box over a new document with the given or a default text processor. It types
        /// any starting text, so the insertion point ends after that text.
        /// </summary>
        internal static Controller NewBox(out SymbolTextBoxViewModel box, string typed = null, TextProcessor textProcessor = null)
        {
            box = new SymbolTextBoxViewModel(new Document(true), textProcessor ?? new TextProcessor());
            if (typed != null)
            {
                Type(box.Controller, typed);
            }
            return box.Controller;
        }

        internal static void Type(Controller controller, string text)
        {
            // One Insert per character mimics keystrokes, so the word splitting seen in these
            // tests runs after every character.
            foreach (var c in text)
            {
                controller.Insert(c.ToString());
            }
        }

        [Fact]
        public void TypingFormattingClipboardSymbolAndUndoChangeTheDocument()
        {
            var controller = NewBox(out var box, "hello world");
            Assert.Equal("d[p[s[r(hello)] s[r( )] s[r(world)]]]", Tree.Dump(box.Document));
            Assert.Equal(11, controller.InsertionPoint);

            // This pushed state, plain "hello world", is what UndoLastAction returns to at the
            // end. The bold, paste, alignment and symbol changes after it are never pushed, so one
            // undo removes them all.
            controller.PushUndoState();
            // With selection on, the step back from 11 selects "world", so the bold lands on the
            // last text run.
            controller.MoveInsertionPoint(MoveInsertionPointUnit.Word, Direction.Backwards, true);
            controller.IsBold = true;
            Assert.Equal(FontWeight.Bold, box.Document.GetChildren<TextRun>().Last().TextStyle.FontWeight);

            controller.Copy();
            controller.MoveInsertionPoint(MoveInsertionPointUnit.DocumentEnd, Direction.Forwards, false);
            // The copied word goes right after "world" with no separator between them.
            controller.Paste();
            Assert.Equal("hello worldworld", box.Document.Text);

            controller.SelectAll();
            controller.TextAlignment = TextAlignment.Center;
            Assert.Equal(TextAlignment.Center, ((Paragraph)box.Document.Children[0]).TextAlignment);

            controller.InsertionPoint = 2;
            // SetSymbol returns its own undo delegate, apart from the undo stack, and calling it
            // clears the symbol.
            var undoSymbol = controller.SetSymbol(new LibrarySymbol("[lib]hello.wmf"));
            var hello = box.Document.GetChildren<SymbolRun>().First();
            Assert.Equal("[lib]hello.wmf", hello.Symbol.PictureReference);
            controller.SelectUnit(MoveInsertionPointUnit.Word, false);
            controller.CurrentSkinTone = SkinTone.Dark;
            Assert.Equal(SkinTone.Dark, hello.Symbol.SkinTone);
            undoSymbol();
            Assert.Null(box.Document.GetChildren<SymbolRun>().First().Symbol);

            controller.UndoLastAction();
            Assert.Equal("hello world", box.Document.Text);
            Assert.All(box.Document.GetChildren<TextRun>(), r => Assert.Null(r.TextStyle.FontWeight));
        }

        [Fact]
        public void EachWordAndEachSeparatorHasItsOwnSymbolRunAndANewLineBeginsAParagraph()
        {
            var controller = NewBox(out var box, "a  b");
            Assert.Equal("d[p[s[r(a)] s[r( )] s[r( )] s[r(b)]]]", Tree.Dump(box.Document));

            controller.InsertionPoint = 1;
            // Enter at 1 ends the first paragraph after "a". The new line becomes the first run of
            // the next paragraph, which takes both spaces and "b".
            controller.Insert("\n");
            Assert.Equal("d[p[s[r(a)]] p[s[r(\n)] s[r( )] s[r( )] s[r(b)]]]", Tree.Dump(box.Document));

            // Backspace removes the new line, merges the paragraphs and puts the point back at 1.
            controller.DeleteUnit(MoveInsertionPointUnit.Character, 1, Direction.Backwards);
            Assert.Equal("d[p[s[r(a)] s[r( )] s[r( )] s[r(b)]]]", Tree.Dump(box.Document));
            Assert.Equal(1, controller.InsertionPoint);

            // Typing between two words joins them once the separators are gone.
            controller.DeleteUnit(MoveInsertionPointUnit.Character, 2, Direction.Forwards);
            Assert.Equal("d[p[s[r(ab)]]]", Tree.Dump(box.Document));
        }

        [Fact]
        public void EnterInsideAWordSplitsItAcrossTwoParagraphsThatKeepTheAlignment()
        {
            var controller = NewBox(out var box, "hello");
            controller.TextAlignment = TextAlignment.Right;
            controller.InsertionPoint = 2;
            // Splitting "hello" at 2 gives "he" and "\nllo"; the point passes the two letters and
            // the new line to reach 3.
            controller.Insert("\n");

            Assert.Equal("d[p[s[r(he)]] p[s[r(\n)] s[r(llo)]]]", Tree.Dump(box.Document));
            Assert.All(box.Document.Children.Cast<Paragraph>(), p => Assert.Equal(TextAlignment.Right, p.TextAlignment));
            Assert.Equal(3, controller.InsertionPoint);
        }

        [Fact]
        public void TextTypedInAnotherStyleGetsItsOwnTextRunInsideTheWord()
        {
            var controller = NewBox(out var box, "ab");
            controller.InsertionPoint = 1;
            controller.IsItalic = true;
            controller.Insert("X");

            Assert.Equal("d[p[s[r(a) r(X) r(b)]]]", Tree.Dump(box.Document));
            Assert.Equal(FontStyle.Italic, box.Document.GetChildren<TextRun>().ElementAt(1).TextStyle.FontStyle);

            controller.IsItalic = false;
            controller.Insert("Y");
            // With italic off, Y has the style of the plain run after it and joins it as "Yb".
            Assert.Equal("d[p[s[r(a) r(X) r(Yb)]]]", Tree.Dump(box.Document));
        }

        [Fact]
        public void MovingBySentenceParagraphAndLineEndStopsAtTheirBreaks()
        {
            var controller = NewBox(out var box, "One two.  Three\nFour");
            controller.InsertionPoint = 0;

            // Words start at 4 and 10 and "Four" at 16, after the new line at 15. The paragraph
            // step with selection on therefore covers 10 to 16.
            controller.MoveInsertionPoint(MoveInsertionPointUnit.Word, Direction.Forwards, false);
            Assert.Equal(4, controller.InsertionPoint);
            controller.MoveInsertionPoint(MoveInsertionPointUnit.Sentence, Direction.Forwards, false);
            Assert.Equal(10, controller.InsertionPoint);
            controller.MoveInsertionPoint(MoveInsertionPointUnit.Paragraph, Direction.Forwards, true);
            Assert.Equal(16, controller.InsertionPoint);
            Assert.Equal("Three\n", controller.Context.SelectedText);

            // Without a view, a line is its paragraph: Home stops after the new line.
            controller.MoveInsertionPoint(MoveInsertionPointUnit.LineEnd, Direction.Forwards, false);
            controller.MoveInsertionPoint(MoveInsertionPointUnit.LineEnd, Direction.Forwards, false);
            Assert.Equal(20, controller.InsertionPoint);
            // The text is 20 long, so the forward moves end there, and the backward one stops at
            // 16, the start of the second paragraph.
            controller.MoveInsertionPoint(MoveInsertionPointUnit.LineEnd, Direction.Backwards, false);
            Assert.Equal(16, controller.InsertionPoint);
        }

        [Fact]
        public void CutRemovesTheSelectionAndPasteOfTextSplitsItIntoWords()
        {
            var controller = NewBox(out var box, "keep cut keep");
            // Selects 5 to 8, the word "cut"; cutting it leaves its two spaces side by side.
            controller.SetSelectionAnchor(8, GetInsertionPointRequest.Nonseparator, 5);
            controller.Cut();
            Assert.Equal("keep  keep", box.Document.Text);

            ServiceContainer.GlobalInstance.GetService<IClipboardService>().SetClipboard("two words");
            // The point is between those spaces, and the plain pasted string is split into a word,
            // a separator and a word, each in its own symbol run.
            controller.Paste();
            Assert.Equal("keep two words keep", box.Document.Text);
            Assert.Equal("d[p[s[r(keep)] s[r( )] s[r(two)] s[r( )] s[r(words)] s[r( )] s[r(keep)]]]", Tree.Dump(box.Document));
        }

        [Fact]
        public void SettingASymbolOnASelectionOfWordsMakesOneSymbolRunAndItsUndoSplitsItAgain()
        {
            var controller = NewBox(out var box, "ice cream now");
            // Selects 0 to 9, "ice cream", so one symbol run covers both words and the space.
            controller.SetSelectionAnchor(9, GetInsertionPointRequest.Nonseparator, 0);
            var undo = controller.SetSymbol(new LibrarySymbol("[lib]icecream.wmf"));

            Assert.Equal("d[p[s*[r(ice) r( ) r(cream)] s[r( )] s[r(now)]]]", Tree.Dump(box.Document));
            Assert.Equal(new[] { "ice cream" }, controller.SelectedSymbolRuns.Select(r => r.Text));

            undo();
            Assert.Equal("d[p[s[r(ice)] s[r( )] s[r(cream)] s[r( )] s[r(now)]]]", Tree.Dump(box.Document));
        }

        [Fact]
        public void UndoKeepsTwentyStatesAndSkipsAStateEqualToTheLast()
        {
            var controller = NewBox(out var box);
            // On an empty document the first push returns non-null; pushing again with nothing
            // changed returns null.
            Assert.NotNull(controller.PushUndoState());
            Assert.Null(controller.PushUndoState());

            // With N as UndoStackMaxSize, N + 5 states follow the empty one, and only the newest N
            // are kept: those after the 6th to the (N + 5)th x. Undo therefore succeeds N times
            // and stops at six x's.
            for (var i = 0; i < Controller.UndoStackMaxSize + 5; i++)
            {
                controller.Insert("x");
                controller.PushUndoState();
            }
            var undone = 0;
            while (controller.UndoLastAction() != null)
            {
                undone++;
            }
            Assert.Equal(Controller.UndoStackMaxSize, undone);
            // The oldest state kept is the one pushed after the sixth x.
            Assert.Equal(new string('x', 6), box.Document.Text);
        }

        [Fact]
        public void TheDocumentStopsGrowingAtItsMaximumLength()
        {
            var controller = NewBox(out var box);
            // MaxDocumentLength - 1 letters plus " bb" is two over the limit, so the space fits
            // and both b's are dropped.
            controller.Insert(new string('a', DocumentController.MaxDocumentLength - 1) + " bb");
            Assert.Equal(DocumentController.MaxDocumentLength, box.Document.Text.Length);
            Assert.EndsWith("a ", box.Document.Text);
        }
    }
}
