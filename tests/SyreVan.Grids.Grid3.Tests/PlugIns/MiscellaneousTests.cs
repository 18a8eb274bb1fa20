using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.XmlSerialization;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>Cells that repeat their commands, with a wait between the repetitions.</summary>
    public class MiscellaneousTests
    {
        [Fact]
        public async Task ACellRepeatsItsCommandsWithAWaitBetweenThem()
        {
            var letter = new Command(InsertLetterCommandDefinition.Instance);
            letter.Parameters["letter"].Value = "x";
            var commands = new CommandCollectionParameterDefinition("commands").SerializeValue(new CommandCollection { letter }, new SerializationContext());
            using var window = await PlugInGrids.OpenAsync(("Repeat", Grid(2, 2,
                SpecialCell(0, 0, "Workspace", "Chat"),
                Cell(0, 1, "repeat", Command("CommandExecution.AutoRepeat", ("repeatcount", "3"), ("repeatgap", "00:00:00.3"), ("commands", commands.ToString()))),
                Cell(1, 1, "clear", Command("Action.Clear")))));

            var time = Stopwatch.StartNew();
            window.Execute("repeat");

            // The repeating runs on beside the user's next touch (which would stop it).
            string Text() => window.Viewer.Grid.Cells.Select(c => c.Content).OfType<SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox.Document.Text;
            Phones.WaitUntil(() => Text() == "Xxx", "The repeating");
            // Two gaps of 0.3 s (the runtime's timers, on a coarse clock, may end a few milliseconds early).
            Assert.True(time.Elapsed.TotalSeconds >= 0.55, time.Elapsed.ToString());
            window.Execute("clear");
        }
    }
}
