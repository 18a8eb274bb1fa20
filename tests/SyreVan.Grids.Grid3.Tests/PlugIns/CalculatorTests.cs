/*
 * Tests of the calculator plug-in, done two ways. The first opens a headless grid with a
 * Calculator workspace and one cell per key, then presses keys by caption. It checks the display,
 * the pending sum, the clipboard and the spoken text in the log. The other tests drive a
 * CalculatorCore directly from a string in which each character is one call, and compare the
 * display, or its error state, with the expected result.
 */
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Services;
using SyreVan.Text;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>A grid with a calculator workspace and the calculator's keys.</summary>
    public class CalculatorTests
    {
        /// <summary>Opens the grid; the calculator as its workspace cell shows it.</summary>
        private static async Task<(HeadlessGridWindow, CalculatorCore)> OpenAsync()
        {
            // Each caption is the name that Press executes; the command is what that cell runs.
            var keys = new (string Caption, string Command)[]
            {
                ("1", "Calculator.One"), ("2", "Calculator.Two"), ("3", "Calculator.Three"), ("4", "Calculator.Four"),
                ("5", "Calculator.Five"), ("6", "Calculator.Six"), ("7", "Calculator.Seven"), ("8", "Calculator.Eight"),
                ("9", "Calculator.Nine"), ("0", "Calculator.Zero"), ("point", "Calculator.DecimalPoint"), ("plus", "Calculator.Add"),
                ("minus", "Calculator.Subtract"), ("times", "Calculator.Multiply"), ("divide", "Calculator.Divide"), ("equals", "Calculator.Equals"),
                ("backspace", "Action.DeleteLetter"), ("clear", "Action.Clear"), ("copy", "Action.Copy"),
            };
            // Holds three cells more than there are keys: the workspace at index 0 and the two
            // speak cells at the end.
            var cells = new string[keys.Length + 3];
            cells[0] = SpecialCell(0, 0, "Workspace", "Calculator");
            // Lays out five keys per row, starting at row 1: key i goes to (i % 5, 1 + i / 5). For
            // example, "clear" at i = 17 goes to (2, 4), and the last key, "copy" at i = 18, goes
            // to (3, 4). That leaves (4, 4) free for "speak sum".
            for (int i = 0; i < keys.Length; i++)
                cells[i + 1] = Cell(i % 5, 1 + i / 5, keys[i].Caption, Command(keys[i].Command));
            cells[keys.Length + 1] = Cell(4, 4, "speak sum", Command("Action.Speak", ("unit", "Sentence")));
            cells[keys.Length + 2] = Cell(4, 5, "speak display", Command("Action.Speak", ("unit", "Paragraph")));
            var window = await PlugInGrids.OpenAsync(("Calculator", Grid(5, 6, cells)));
            // The calculator must be the viewer's workspace plug-in before its core is read from
            // the workspace cell.
            Assert.IsType<CalculatorPlugIn>(window.Viewer.CurrentWorkspacePlugIn);
            var workspace = window.Viewer.Grid.Cells.Select(c => c.Content).OfType<CalculatorWorkspaceCellViewModel>().Single();
            return (window, workspace.Core);
        }

        private static void Press(HeadlessGridWindow window, params string[] keys)
        {
            foreach (var key in keys)
                window.Execute(key);
        }

        [Fact]
        public async Task KeysCalculateBackspaceClearCopyAndSpeakTheSum()
        {
            var (window, calculator) = await OpenAsync();
            using var _ = window;
            var mark = LogMark;

            // Trace: 1, 2, 3 then backspace gives 12; plus, 3 and equals then give 15, with "12 +
            // 3 =" pending.
            Press(window, "1", "2", "3", "backspace", "plus", "3", "equals");
            Assert.Equal("15", calculator.Display);
            Assert.Equal("12 + 3 =", calculator.PendingSumText);
            // Speech is logged in the background, so the test waits for the log. The spoken sum
            // uses the word "plus" where the display shows "+".
            Assert.True(WaitForLogSince(mark, "Speaking '12 plus 3 = 15'"), LogSince(mark));

            Press(window, "copy");
            // The copy reads the text back through the global IClipboardService; the copied text
            // is the pending sum followed by its answer.
            Assert.Equal("12 + 3 = 15", ServiceContainer.GlobalInstance.GetService<IClipboardService>().GetClipboard<string>());

            Press(window, "speak display");
            Assert.True(WaitForLogSince(mark, "Speaking '15'"), LogSince(mark));

            // Clear returns the display to "0" and empties the pending sum.
            Press(window, "clear");
            Assert.Equal("0", calculator.Display);
            Assert.Equal(string.Empty, calculator.PendingSumText);
        }

        private static CalculatorCore Calculate(string keys)
        {
            // With the invariant culture, '.' is the decimal point whatever culture the test
            // machine uses.
            var calculator = new CalculatorCore { NumberFormatInfo = CultureInfo.InvariantCulture.NumberFormat };
            foreach (var key in keys)
            {
                switch (key)
                {
                    case '+': calculator.Operation(CalculatorOperations.Add); break;
                    case '-': calculator.Operation(CalculatorOperations.Subtract); break;
                    case '*': calculator.Operation(CalculatorOperations.Multiply); break;
                    case '/': calculator.Operation(CalculatorOperations.Divide); break;
                    case '=': calculator.Equals(); break;
                    case '.': calculator.Decimal(); break;
                    case '<': calculator.Backspace(); break;
                    case 'C': calculator.Clear(); break;
                    // Any other character is taken as a digit through key - '0', so '7' becomes 7.
                    // Key strings should therefore hold only digits and the characters handled
                    // above.
                    default: calculator.Digit(key - '0'); break;
                }
            }
            return calculator;
        }

        [Theory]
        [InlineData("2+3*4=", "20")]            // left to right, each operator ends the sum before it
        [InlineData("9-+2=", "11")]             // a second operator replaces the first
        [InlineData("1.5<<7=", "17")]           // backspace over a digit, then over the point
        [InlineData("123456789", "12345678")]   // eight digits at most
        [InlineData("0007", "7")]
        [InlineData("5=3", "3")]                // a digit after an answer starts a new number
        public void TheCalculatorShowsTheSum(string keys, string display)
        {
            Assert.Equal(display, Calculate(keys).Display);
        }

        [Theory]
        [InlineData("7/0=")]
        [InlineData("99999999*10=")]            // more digits than the display holds
        public void AnImpossibleSumIsAnErrorUntilCleared(string keys)
        {
            // Both cases end in an error: "7/0=" divides by zero, and 99999999 × 10 = 999999990
            // has nine digits, one more than the display's eight.
            var calculator = Calculate(keys);
            Assert.True(calculator.IsError);
            Assert.Equal("Error", calculator.CalculatorText);

            // Keys pressed after the error leave the calculator in the error state.
            Assert.True(Calculate(keys + "5+1=").IsError);

            // 'C' clears the error, so 5 + 1 = 6 is calculated normally.
            var cleared = Calculate(keys + "C5+1=");
            Assert.False(cleared.IsError);
            Assert.Equal("6", cleared.Display);
        }
    }
}
