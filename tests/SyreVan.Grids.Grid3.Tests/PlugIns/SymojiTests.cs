/*
 * Checks the Symoji plug-in's animation player through the headless player, which records the keys
 * and scripts it is sent. Each test opens a grid with the animation live cell and buttons that run
 * Symoji actions. The first test also toggles the sound and checks that the setting reaches the
 * user's settings and the mute cell's picture. The second test maps ids at each block boundary to
 * the key characters that are sent.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using HeadlessAnimationPlayer = SyreVan.Grids.Grid3.App.Headless.HeadlessGridView.HeadlessAnimationPlayer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Symoji;
using SyreVan.Grids.Grid3.Tests.Editing;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class SymojiTests
    {
        [Fact]
        public async Task ASymojiIsPlayedAsItsKeyAndItsSoundIsTurnedOnAndKeptInTheUsersSettings()
        {
            _ = ProgramFixture.Root;
            var settings = GridApp.User.Settings.SymbolSettings;
            // The user's setting is saved for the finally block and forced to muted, so the single
            // toggle below is expected to unmute.
            var muted = settings.SymojiSoundsMuted;
            settings.SymojiSoundsMuted = true;
            try
            {
                using var grids = await OpenAsync("Symoji", Grid("Start", Special("LiveCell", "Symoji.Animation"), Special("LiveCell", "Symoji.Mute"),
                    Button("Smile", Command("Symoji.Action", ("Action", "12"))), Button("Sound", Command("Symoji.Mute", ("action", "Toggle")))));
                var player = Assert.IsType<HeadlessAnimationPlayer>(grids.Window.Viewer.PlugInManager.GetPlugIn<SymojiPlugIn>().AnimationPlayer);
                // The cells' contents are taken once, before any touch, and are inspected at the
                // end.
                var cells = grids.Window.Viewer.Grid.Cells.Select(c => c.Content).ToList();

                grids.Touch("Smile");
                grids.Touch("Sound");

                // Action 12 falls in the block that starts at 10 with 'A', so it is sent as 'A' +
                // 2 = 'C'.
                Assert.Equal("C", player.Keys);
                // Scripts may repeat, so Distinct keeps the order of first appearance: sound off
                // set to 1 while muted, then 0 after the toggle.
                Assert.Equal(new[] { "TurnSoundOff(1);", "TurnSoundOff(0);" }, player.Scripts.Distinct());
                Assert.False(settings.SymojiSoundsMuted);
                Assert.Equal("[GRID3X]speaker.wmf", cells.Select(c => c.CaptionAndImageContent).OfType<SymojiMuteImageContentViewModel>().Single().Symbol.PictureReference);
                var animation = cells.OfType<AnimationLiveCellViewModel>().Single();
                Assert.Equal("[symoji]faces.emf", animation.AnimationSymbol.PictureReference);
                Assert.Null(animation.AnimationArchiveFolder);
            }
            finally
            {
                // The user's own setting is put back and saved, whatever the assertions did.
                settings.SymojiSoundsMuted = muted;
                GridApp.User.Save();
            }
        }

        [Fact]
        public async Task SymojisMapBlockByBlockOntoTheAnimationsKeysAndOneOutOfRangeSendsNothing()
        {
            // The ids are the first and last of each block, plus 180 just past the last block.
            var ids = new[] { 0, 9, 10, 35, 36, 51, 52, 68, 69, 179, 180 };
            using var grids = await OpenAsync("SymojiKeys", Grid("Start", new[] { Special("LiveCell", "Symoji.Animation") }
                .Concat(ids.Select(i => Button("Symoji " + i, Command("Symoji.Action", ("Action", i.ToString()))))).ToArray()));
            var player = Assert.IsType<HeadlessAnimationPlayer>(grids.Window.Viewer.PlugInManager.GetPlugIn<SymojiPlugIn>().AnimationPlayer);

            foreach (var id in ids)
                grids.Touch("Symoji " + id);

            // Blocks as asserted: 0–9 → '0'–'9', 10–35 → 'A'–'Z', 36–51 → '`'–'o', 52–68 →
            // U+007F–U+008F, and 69–179 → U+0092–U+0100. Eleven ids give ten keys because 180
            // sends nothing.
            Assert.Equal(new[] { '0', '9', 'A', 'Z', '`', 'o', '\u007f', '\u008f', '\u0092', '\u0100' }, player.Keys.ToCharArray());
        }
    }
}
