/*
 * Builds small grids that hold a chat workspace, a verb cell and cells that change person, number
 * or tense, and checks the verb cell's caption after each change. Verb reads the caption at column
 * 0, row 1, where both tests put their verb cell. Touching that cell by its "column,row" name
 * writes its current form into the workspace, and the test checks the workspace text, capitalised
 * at the start. Each test clears the workspace at the end, and the second test also clears it at
 * the start, so no text carries over from one test to another.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>Verb cells beside a writing area, conjugated by the grammar cells (over the sample locale's verbs).</summary>
    public class GrammarTests
    {
        /// <summary>
        /// Reads the caption of the cell at column 0, row 1, which changes as the grammar cells are
        /// touched.
        /// </summary>
        private static string Verb(HeadlessGridWindow window) =>
            window.Viewer.Grid.Cells.Single(c => c.Column == 0 && c.Row == 1).Content.CaptionAndImageContent.Caption;

        [Fact]
        public async Task GrammarCellsConjugateTheVerbCellsByPersonAndTime()
        {
            using var window = await PlugInGrids.OpenAsync(("Verbs", Grid(4, 3,
                SpecialCell(0, 0, "Workspace", "Chat"),
                Cell(0, 1, "walk", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("walk")), ("pos", "Verb"))),
                Cell(1, 1, "he", Command("Verbs.SetPerson", ("person", "third"), ("number", "singular"))),
                Cell(2, 1, "we", Command("Verbs.SetPerson", ("person", "first"), ("number", "plural"))),
                Cell(3, 1, "past", Command("Verbs.SetTime", ("time", "past"))),
                Cell(0, 2, "now", Command("Verbs.SetTime", ("time", "present"))),
                Cell(1, 2, "root", Command("Verbs.SetRoot")),
                Cell(2, 2, "clear", Command("Action.Clear")))));

            // Third person singular adds an s, so walk becomes walks; past then gives walked.
            window.Execute("he");
            Assert.Equal("walks", Verb(window));
            window.Execute("past");
            Assert.Equal("walked", Verb(window));
            // Back to present tense with first person plural gives the bare form walk; after "he"
            // again, root drops the person and the caption returns to walk.
            window.Execute("now");
            window.Execute("we");
            Assert.Equal("walk", Verb(window));
            window.Execute("he");
            Assert.Equal("walks", Verb(window));
            window.Execute("root");
            Assert.Equal("walk", Verb(window));

            window.Execute("he");
            // Cells can also be run by their "column,row" position; this inserts the verb cell's
            // current form, written with a capital at the start of the text.
            window.Execute("0,1");
            Assert.Equal("Walks", window.Viewer.Grid.Cells.Select(c => c.Content).OfType<Modules.GridViewer.PlugIns.Framework.Workspace.SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox.Document.Text.Trim());
            // Leaves no text in the chat workspace for a later test.
            window.Execute("clear");
        }

        [Fact]
        public async Task APronounCellConjugatesTheVerbCellsToItsPersonAndNumber()
        {
            using var window = await PlugInGrids.OpenAsync(("Pronouns", Grid(3, 2,
                SpecialCell(0, 0, "Workspace", "Chat"),
                Cell(0, 1, "play", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("play")), ("pos", "Verb"))),
                Cell(1, 1, "he", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("he ")), ("pos", "Pronoun"), ("person", "third"), ("number", "singular"))),
                Cell(2, 1, "clear", Command("Action.Clear")))));

            window.Execute("clear");
            // The pronoun cell carries person and number along with its text, so inserting "he "
            // alone turns the verb cell into plays.
            window.Execute("he");
            Assert.Equal("plays", Verb(window));
            // The pronoun's text, "he " with its space, comes before the verb, and the start of
            // the text is capitalised.
            window.Execute("0,1");
            Assert.Equal("He plays", window.Viewer.Grid.Cells.Select(c => c.Content).OfType<Modules.GridViewer.PlugIns.Framework.Workspace.SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox.Document.Text.Trim());
            window.Execute("clear");
        }
    }
}
