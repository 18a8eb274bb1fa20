/*
 * Checks the environment control commands by reading back the transmissions that the container's
 * TransmitterFactory records. Transmit builds a LearnableTransmitter command for the IrTrans
 * controller from a code and a command type. EnableIrTrans switches that transmitter in the shared
 * settings and clears earlier recordings, so each test calls it after the grid opens and before
 * running cells. Repeated and held presses finish after Execute returns, so those tests poll with
 * Eventually before asserting.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Services;
using static SyreVan.Grids.Grid3.Tests.PlugIns.Devices.DeviceGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    /// <summary>Environment control through the IR transmitters' stand-in, which records what it sends.</summary>
    public class EnvironmentControlTests
    {
        /// <summary>
        /// The cast exposes the recorded Transmissions list.
        /// </summary>
        private static TransmitterFactory Transmitters => (TransmitterFactory)ServiceContainer.GlobalInstance.GetService<ITransmitterFactory>();

        /// <summary>
        /// Extra parameters, such as repeat count or hold duration, follow the three fixed ones.
        /// </summary>
        private static (string Id, string[] Parameters) Transmit(string code, string commandType, params string[] more) =>
            Command("EnvironmentControl.LearnableTransmitter", new[] { "controller=IrTrans", "code=" + code, "commandtype=" + commandType }.Concat(more).ToArray());

        private static void EnableIrTrans(bool enabled)
        {
            // First throws if the settings hold no IrTrans transmitter. The address is set to
            // localhost each time, and the first test checks every transmission against it.
            var irTrans = GridApp.EnvironmentControlSettings.Transmitters.OfType<IrTransSettings>().First();
            irTrans.IsEnabled = enabled;
            irTrans.IpAddress = "localhost";
            Transmitters.Transmissions.Clear();
        }

        /// <summary>
        /// Reads each code back from its recorded command's parameters, in the order the codes were
        /// sent.
        /// </summary>
        private static string[] Codes() => Transmitters.Transmissions.Select(t => LearnableTransmitterCommandDefinitionBase.GetCode(t.Command.Parameters)).ToArray();

        [Fact]
        public async Task TransmitCellsSendTheirCodesThroughTheConfiguredTransmitter()
        {
            using var window = await OpenAsync("Transmit",
                Cell(0, 0, "TV on", Transmit("A1", "SinglePress")),
                Cell(1, 0, "Louder", Transmit("B2", "RepeatedPress", "repeatcount=3", "repeatgap=00:00:00.01")),
                Cell(2, 0, "Bed up", Transmit("C3", "HoldDown", "holdduration=00:00:02")));
            EnableIrTrans(true);

            // Repeating and holding run on beside the user's next touch (which would stop them).
            window.Execute("TV on");
            window.Execute("Louder");
            // The single press sends A1 once and the three repeats add B2 three times, so a count
            // of 4 means the repeats are done.
            Eventually(() => Codes().Length == 4, () => string.Join(",", Codes()));
            window.Execute("Bed up");
            // The fifth transmission is the hold. Waiting for a non-zero held time makes sure it
            // has ended before its length is checked.
            Eventually(() => Transmitters.Transmissions.Count == 5 && Transmitters.Transmissions.Last().HeldFor > TimeSpan.Zero, () => string.Join(",", Codes()));

            Assert.Equal(new[] { "A1", "B2", "B2", "B2", "C3" }, Codes());
            Assert.All(Transmitters.Transmissions, t => Assert.Equal((TransmitterType.IrTrans, "localhost"), (t.Type, t.Address)));
            // The recorded hold equals the cell's holdduration of two seconds.
            Assert.Equal(TimeSpan.FromSeconds(2), Transmitters.Transmissions.Last().HeldFor);
        }

        [Fact]
        public async Task QueuedCommandsAreSentInTurnAndTheLastCanBeTakenOff()
        {
            using var window = await OpenAsync("Queue",
                Cell(0, 0, "Light", Transmit("L1", "AddToQueue")),
                Cell(1, 0, "Door", Transmit("D1", "AddToQueue")),
                Cell(2, 0, "Fan", Transmit("F1", "AddToQueue")),
                Cell(3, 0, "Undo", Command("EnvironmentControl.DeleteAction")),
                Cell(4, 0, "Send", Command("EnvironmentControl.SendQueue")),
                SpecialCell(5, 0, "LiveCell", "EnvironmentControl"));
            EnableIrTrans(true);

            window.Execute("Light");
            window.Execute("Door");
            window.Execute("Fan");
            // AddToQueue sends nothing. Undo takes Fan, the last one added, off the queue.
            window.Execute("Undo");
            Assert.Empty(Transmitters.Transmissions);
            // The environment control live cell at column 5 shows the queue, which now holds Light
            // and Door.
            var queue = (EnvironmentControlLiveCellViewModel)window.Viewer.Grid.Cells.Single(c => c.Column == 5 && c.Row == 0).Content;
            Assert.Equal(2, queue.Actions.Count);

            window.Execute("Send");
            // The queue is sent after Execute returns, and its codes go out in the order they were
            // queued.
            Eventually(() => Codes().Length == 2, () => string.Join(",", Codes()));
            Assert.Equal(new[] { "L1", "D1" }, Codes());
        }

        [Fact]
        public async Task WithoutATransmitterOrACodeNothingIsSentAndTheUserIsTold()
        {
            using var window = await OpenAsync("Unsent",
                Cell(0, 0, "TV on", Transmit("A1", "SinglePress")),
                Cell(1, 0, "Unlearnt", Transmit("", "SinglePress")));

            // With IrTrans disabled, the cell ends in a notification, and the test waits for the
            // program to log it.
            EnableIrTrans(false);
            window.Execute("TV on");
            Assert.True(ProgramFixture.WaitForLog("Notification: Could not connect to IRTrans"));

            EnableIrTrans(true);
            // A cell with an empty code gets a notification of its own. Nothing is recorded after
            // the clear done by EnableIrTrans.
            window.Execute("Unlearnt");
            Assert.True(ProgramFixture.WaitForLog("Notification: This command has no code to send."));
            Assert.Empty(Transmitters.Transmissions);
        }
    }
}
