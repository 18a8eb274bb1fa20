/*
 * Writes a short silent MP3 into a Microphone folder under the fixture's data folder and opens a
 * grid with a chat workspace, a recordings cell, a text button and a record button. It checks that
 * a recording started by Record is kept in the user's message bank for the grid set's language
 * once the text button is touched again. Both the saved recording and its cell caption are waited
 * for by polling.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Input;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class MessageBankingTests
    {
        /// <summary>Three frames of silent MPEG-1 layer III audio, with no tags.</summary>
        private static byte[] Silence()
        {
            var frame = new byte[417];
            frame[0] = 0xFF;
            frame[1] = 0xFB;
            frame[2] = 0x90;
            return frame.Concat(frame).Concat(frame).ToArray();
        }

        [Fact]
        public async Task ARecordingOfTheWordWrittenIsKeptInTheMessageBankUntilTheUserTouchesAgain()
        {
            var microphone = Directory.CreateDirectory(Path.Combine(ProgramFixture.Root.DataFolder, "Microphone")).FullName;
            File.WriteAllBytes(Path.Combine(microphone, "heard.mp3"), Silence());
            using var grids = await OpenAsync("Bank", Grid("Start", Special("Workspace", "Chat"), Special("AutoContent", "MessageBanking.Recordings"),
                Button("Evening", Command("Action.InsertText", ("text", TextParameter("good evening")))),
                Button("Record", Command("MessageBanking.Record"))));
            var bank = GridApp.GetUserMessageBankRepository(GridApp.Locales[GridApp.CurrentGridSet.Settings.Language]);

            grids.Touch("Evening");
            grids.Touch("Record");
            // After Record, the input manager has a redirect target set, and nothing has been
            // saved yet.
            Assert.NotNull(grids.Window.Viewer.InputManager.InputRedirection.RedirectInput);
            Assert.DoesNotContain(bank.GetAllRecordings(CancellationToken.None), r => r.Transcript == "evening");
            // Touching the same button again ends the recording; the transcript kept is "evening",
            // not "good evening".
            grids.Touch("Evening");

            Phones.WaitUntil(() => bank.GetAllRecordings(CancellationToken.None).Any(r => r.Transcript == "evening"), "The recording kept");
            Phones.WaitUntil(() => grids.Window.Viewer.Grid.Cells.Any(c => c.Content.CellSubType == "MessageBanking.Recordings" && c.Content.CaptionAndImageContent?.Caption == "evening"), "The recording shown");
        }
    }
}
