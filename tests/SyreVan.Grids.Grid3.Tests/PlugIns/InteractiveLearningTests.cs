/*
 * Checks how interactive-learning cells drive the animation player of the headless viewer. Each
 * action cell runs Interactive.Action with a number, followed by any extra commands. The headless
 * player records the keys it receives as a string, so most tests compare that string with the keys
 * expected. The tests also cover cells that open in a set order, cells that work once until reset,
 * an animation cell whose library holds no licence, and closing the player when the viewer jumps
 * to a grid with no animation.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using HeadlessAnimationPlayer = SyreVan.Grids.Grid3.App.Headless.HeadlessGridView.HeadlessAnimationPlayer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning;
using SyreVan.Grids.Storage.Grid3.Grids;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class InteractiveLearningTests
    {
        /// <summary>
        /// Builds a button whose first command is Interactive.Action with the number as text and
        /// adds any extra commands after it, so the order and single-activation commands run after
        /// the action.
        /// </summary>
        private static string Action(string caption, int action, params (string, (string, string)[])[] more) =>
            Button(caption, new[] { Command("Interactive.Action", ("Action", action.ToString())) }.Concat(more).ToArray());

        /// <summary>
        /// Finds the cell by the caption in its model; cells without content or caption compare as
        /// null and never match, and Single throws if two cells share the caption.
        /// </summary>
        private static CellVisibility Visibility(PlugInGridSet grids, string caption) =>
            grids.Window.Viewer.Grid.Cells.Single(c => c.Model.Content?.CaptionAndImage?.Caption == caption).CellVisibility;

        [Fact]
        public async Task ACellsActionAndTheRestartGoToTheAnimationAsItsKeys()
        {
            using var grids = await OpenAsync("Interactive", Grid("Start", Special("LiveCell", "Animation"),
                Action("Wave", 1), Action("Jump", 11), Button("Again", Command("Interactive.Restart"))));
            // The grid holds an animation live cell, so the plug-in has a player; IsType fails the
            // test unless it is the headless player that records keys.
            var player = Assert.IsType<HeadlessAnimationPlayer>(grids.Window.Viewer.PlugInManager.GetPlugIn<InteractiveLearningPlugIn>().AnimationPlayer);

            grids.Touch("Wave");
            grids.Touch("Jump");
            grids.Touch("Again");

            // Three touches give three characters, in the order of the touches: Wave, Jump, then
            // the restart.
            Assert.Equal("1A»", player.Keys);
        }

        [Fact]
        public async Task CellsWithAnActivationOrderOpenOneAfterAnotherAndTheResetStartsAgain()
        {
            using var grids = await OpenAsync("InteractiveOrder", Grid("Start", Special("LiveCell", "Animation"),
                Action("First", 1, Command("Interactive.Order", ("order", "1"))), Action("Second", 2, Command("Interactive.Order", ("order", "2"))),
                Action("Third", 3, Command("Interactive.Order", ("order", "3"))), Button("Start over", Command("Interactive.ResetOrder", ("order", "1")))));
            var player = Assert.IsType<HeadlessAnimationPlayer>(grids.Window.Viewer.PlugInManager.GetPlugIn<InteractiveLearningPlugIn>().AnimationPlayer);
            // Joins, with commas, the captions of those of the three ordered cells whose
            // visibility is Auto; an empty string means none of the three is shown.
            string Shown() => string.Join(",", new[] { "First", "Second", "Third" }.Where(c => Visibility(grids, c) == CellVisibility.Auto));

            Assert.Equal("First", Shown());
            // Second is touched while hidden and sends no key, as the final "123" shows; First
            // then opens Second.
            grids.Touch("Second");
            grids.Touch("First");
            Assert.Equal("Second", Shown());
            grids.Touch("Second");
            // After Third, the last in the order, none of the three cells is shown.
            grids.Touch("Third");
            Assert.Equal("", Shown());
            Assert.Equal("123", player.Keys);

            // The reset, with order 1, shows First again.
            grids.Touch("Start over");
            Assert.Equal("First", Shown());
        }

        [Fact]
        public async Task ASingleActivationCellWorksOnceUntilItIsReset()
        {
            using var grids = await OpenAsync("InteractiveOnce", Grid("Start", Special("LiveCell", "Animation"),
                Action("Once", 2, Command("Interactive.SingleActivate")), Button("Reset", Command("Interactive.ResetSingle"))));
            var player = Assert.IsType<HeadlessAnimationPlayer>(grids.Window.Viewer.PlugInManager.GetPlugIn<InteractiveLearningPlugIn>().AnimationPlayer);

            // The first touch sends 2 and hides the cell, so the second touch adds nothing.
            grids.Touch("Once");
            grids.Touch("Once");
            Assert.Equal(("2", CellVisibility.Hidden), (player.Keys, Visibility(grids, "Once")));

            // The reset lets the cell work once more, which adds a second 2.
            grids.Touch("Reset");
            grids.Touch("Once");
            Assert.Equal("22", player.Keys);
        }

        [Fact]
        public async Task TheAnimationCellOpensNoAnimationOfALibraryThatHoldsNoLicence()
        {
            // The cell is written as raw grid XML so that its third content type can name the
            // library's animation.
            using var grids = await OpenAsync("InteractiveCell", Grid("Start",
                $"<Content><ContentType>LiveCell</ContentType><ContentSubType>Animation</ContentSubType><ContentSubSubType>{AnimationLibraries.Animation}</ContentSubSubType></Content>"));
            var cell = grids.Window.Viewer.Grid.Cells.Select(c => c.Content).OfType<AnimationLiveCellViewModel>().Single();

            // The symbol picture and the library's activity entry both exist, yet the cell gets no
            // archive folder, which is the unlicensed case the test name states.
            Assert.Equal("[interl]dog.emf", cell.AnimationSymbol.PictureReference);
            Assert.NotNull(AnimationSymbolLibrary.Instance("interl").GetAnimationFolder(AnimationLibraries.Animation).GetEntry("activity.html"));
            Assert.Null(cell.AnimationArchiveFolder);
        }

        [Fact]
        public async Task ActionsMapBlockByBlockOntoTheAnimationsKeysAndOneOutOfRangeSendsNothing()
        {
            // Ten action numbers, in five pairs; the expected string holds nine characters, so
            // exactly one of the ten touches sends no key.
            var ids = new[] { 9, 10, 36, 37, 52, 53, 69, 70, 83, 84 };
            using var grids = await OpenAsync("InteractiveKeys", Grid("Start", new[] { Special("LiveCell", "Animation") }.Concat(ids.Select(i => Action("Action " + i, i))).ToArray()));
            var player = Assert.IsType<HeadlessAnimationPlayer>(grids.Window.Viewer.PlugInManager.GetPlugIn<InteractiveLearningPlugIn>().AnimationPlayer);

            foreach (var id in ids)
                grids.Touch("Action " + id);

            Assert.Equal(new[] { '9', '0', 'Z', '`', 'o', '\u007f', '\u008f', '\u0092', '\u009f' }, player.Keys.ToCharArray());
        }

        [Fact]
        public async Task LeavingForAGridWithoutAnAnimationClosesThePlayerAndDropsWhatWasQueued()
        {
            using var grids = await OpenAsync("InteractiveLeave", Grid("Start", Special("LiveCell", "Animation"), Action("Wave", 1),
                Button("Away", Command("Jump.To", ("grid", "Other")))), Grid("Other", Button("Back", Command("Jump.To", ("grid", "Start")))));
            var plugIn = grids.Window.Viewer.PlugInManager.GetPlugIn<InteractiveLearningPlugIn>();
            var player = Assert.IsType<HeadlessAnimationPlayer>(plugIn.AnimationPlayer);

            // Wave is touched before the jump, so the empty queue checked below must have been
            // emptied and not simply never filled.
            grids.Touch("Wave");
            grids.Touch("Away");

            // The player closes after the jump has happened, so the test polls Disposed before it
            // checks that the plug-in has dropped the player.
            Phones.WaitUntil(() => player.Disposed, "The player closed");
            Assert.Null(plugIn.AnimationPlayer);
            Assert.Empty(plugIn.GetKeyPresses());
        }
    }
}
