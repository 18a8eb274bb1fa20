using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Tests.Editing;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class ChatTests
    {
        [Fact]
        public async Task WhatIsSpokenInChatIsLearntOfferedAgainWhenItsStartIsTypedAndReplacesItsStart()
        {
            _ = ProgramFixture.Root;
            GridApp.User.Settings.DictionarySettings.LearnPhrases = true;
            using var grids = await OpenAsync("Chat", Grid("Start", Special("Workspace", "Chat"), Special("AutoContent", "Chat.History"),
                Button("Park", Command("Action.InsertText", ("text", TextParameter("see you at the park")))),
                Button("See", Command("Action.InsertText", ("text", TextParameter("see")))),
                Button("Speak", Command("Action.Speak")), Button("Clear", Command("Action.Clear"))));

            grids.Touch("Park");
            grids.Touch("Speak");

            // The phrase is learnt in the background: "see" is typed again until it is offered.
            Phones.WaitUntil(() =>
            {
                grids.Touch("Clear");
                grids.Touch("See");
                return System.Threading.SpinWait.SpinUntil(() => History(grids).Contains("See you at the park", StringComparer.OrdinalIgnoreCase), 500);
            }, "The phrase offered");

            // Chosen, it takes the place of its start.
            grids.Touch(History(grids).First(h => h.Equals("see you at the park", StringComparison.OrdinalIgnoreCase)));
            var box = grids.Window.Viewer.Grid.Cells.Select(c => c.Content).OfType<SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox;
            System.Threading.SpinWait.SpinUntil(() => box.Document.Text != "See", 5000);
            Assert.Equal("See you at the park ", box.Document.Text);
        }

        private static string[] History(PlugInGridSet grids) =>
            grids.Window.Viewer.Grid.Cells.Where(c => c.Content.CellSubType == "Chat.History")
                .Select(c => c.Content.CaptionAndImageContent?.Caption).Where(c => c != null).ToArray();
    }
}
