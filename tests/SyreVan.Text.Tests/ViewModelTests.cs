/*
 * Tests that symbol-text view models mirror the document tree through edits, and that they show
 * highlighting, selection and cursor state on the right runs. The view model tree is written in
 * the same format as Tree.Dump, so each structure check is a single string comparison.
 */
using System.Linq;
using SyreVan.Symbols;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Text.Tests
{
    /// <summary>Job 7: the view models that show symbol text follow it and highlight it while it is spoken.</summary>
    public class ViewModelTests
    {
        /// <summary>The view model tree written like <see cref="Tree.Dump"/>.</summary>
        private static string Dump(SymbolTextViewModelBase viewModel)
        {
            switch (viewModel)
            {
                case TextRunViewModel textRun:
                    return "r(" + textRun.Text + ")";
                case SymbolRunViewModel symbolRun:
                    return "s" + (symbolRun.Symbol != null ? "*" : "") + "[" + string.Join(" ", symbolRun.Children.Select(Dump)) + "]";
                case ParagraphViewModel paragraph:
                    return "p[" + string.Join(" ", paragraph.Children.Select(Dump)) + "]";
                default:
                    return "d[" + string.Join(" ", viewModel.Children.Select(Dump)) + "]";
            }
        }

        /// <summary>
        /// Walks every symbol run in every paragraph. A highlighted symbol run prints as its text
        /// in brackets, followed by the text of its highlighted text runs, joined with commas. The
        /// casts assume paragraphs hold only symbol runs and symbol runs hold only text runs.
        /// </summary>
        private static string Highlighted(SymbolTextBlockViewModel block)
        {
            return string.Join(",", block.DocumentViewModel.Children.SelectMany(p => p.Children).Cast<SymbolRunViewModel>()
                .SelectMany(s => new[] { s.IsHighlighted ? "[" + s.Text + "]" : null }.Concat(s.Children.Cast<TextRunViewModel>().Where(t => t.IsHighlighted).Select(t => t.Text)))
                .Where(t => t != null));
        }

        [Fact]
        public void ABlockShowsTheDocumentAndHighlightsWhatIsBeingSpoken()
        {
            var document = DocumentController.CreateDocument("I like cats\nyes");
            document.GetChildren<SymbolRun>().ElementAt(2).Symbol = new LibrarySymbol("[lib]like.wmf");
            var block = new SymbolTextBlockViewModel(document);

            Assert.Equal(Tree.Dump(document), Dump(block.DocumentViewModel));
            var paragraphs = block.DocumentViewModel.Children.Cast<ParagraphViewModel>().ToList();
            // Only the first paragraph holds a symbol. Showing symbols follows that per paragraph.
            Assert.True(paragraphs[0].ShowSymbols);
            Assert.False(paragraphs[1].ShowSymbols);

            // Each position highlights the run before it: 3 to 9 covers "like cats".
            block.Highlight(3, 9);
            // The "like" run has a symbol, so it is highlighted as a whole. The space and "cats"
            // are highlighted as text runs.
            Assert.Equal("[like], ,cats", Highlighted(block));
            block.Highlight(13);
            Assert.Equal("yes", Highlighted(block));
            block.Highlight(null);
            Assert.Equal("", Highlighted(block));

            // Setting the flag on the block pushes it down to each paragraph view model.
            block.ShowSymbols = false;
            Assert.False(paragraphs[0].ShowSymbols);
        }

        [Fact]
        public void TheTreeFollowsEveryEditOfTheDocument()
        {
            var controller = EditingTests.NewBox(out var box, "one two");
            var viewModel = box.DocumentViewModel;

            // Splits the paragraph, types bold text and sets a symbol on the whole text. The view
            // model must follow each of these edits.
            controller.InsertionPoint = 3;
            controller.Insert("\n");
            controller.IsBold = true;
            EditingTests.Type(controller, "X");
            controller.SelectAll();
            controller.SetSymbol(new LibrarySymbol("[lib]all.wmf"));
            Assert.Equal(Tree.Dump(box.Document), Dump(viewModel));

            controller.Clear();
            // After Clear, the document and its view model keep one paragraph holding one empty
            // run.
            Assert.Equal("d[p[s[r()]]]", Dump(viewModel));
        }

        [Fact]
        public void TheSelectionAndTheCursorAreShownOnTheirRuns()
        {
            var controller = EditingTests.NewBox(out var box, "big cat");
            var cat = (SymbolRunViewModel)box.DocumentViewModel.Children[0].Children[2];
            var catText = (TextRunViewModel)cat.Children[0];

            // Position 5 in "big cat" sits after the "c". Two extending moves select "at", which
            // is offset 1, length 2 inside the "cat" run, and leave the cursor at offset 3.
            controller.InsertionPoint = 5;
            controller.MoveInsertionPoint(MoveInsertionPointUnit.Character, Direction.Forwards, true);
            controller.MoveInsertionPoint(MoveInsertionPointUnit.Character, Direction.Forwards, true);
            Assert.Equal((1, 2), (catText.SelectionStart, catText.SelectionLength));
            Assert.False(cat.IsSymbolSelected);
            Assert.Equal(3, catText.CursorPosition);

            // A selection set by anchor is shown when the view asks, as it does on InsertionPointChanged.
            controller.SelectUnit(MoveInsertionPointUnit.Word, false);
            box.UpdateSelection();
            Assert.True(cat.IsSymbolSelected);

            // A non-extending move collapses the selection, so the whole-word flag clears as well.
            controller.MoveInsertionPoint(MoveInsertionPointUnit.Character, Direction.Backwards, false);
            Assert.Equal(0, catText.SelectionLength);
            Assert.False(cat.IsSymbolSelected);
        }
    }
}
