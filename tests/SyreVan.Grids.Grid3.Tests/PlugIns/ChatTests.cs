/*
 * Tests of phrase learning in the Chat workspace. Each test builds a grid from PlugInGridSet
 * buttons that insert text or speak, and touches them by caption. The learning happens in the
 * background, so the tests wait or retry until the user phrase repository and the Chat.History
 * cells show it. The settings changed here belong to the one program user that all tests share.
 */
using System;
using System.Linq;
using System.Threading;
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
            // Reading Root starts the program if it has not started yet, so GridApp.User exists
            // before its settings are changed.
            _ = ProgramFixture.Root;
            GridApp.User.Settings.DictionarySettings.LearnPhrases = true;
            using var grids = await OpenAsync("Chat", Grid("Start", Special("Workspace", "Chat"), Special("AutoContent", "Chat.History"),
                Button("Park", Command("Action.InsertText", ("text", TextParameter("see you at the park")))),
                Button("See", Command("Action.InsertText", ("text", TextParameter("see")))),
                Button("Speak", Command("Action.Speak")), Button("Clear", Command("Action.Clear"))));

            // Typing the phrase and then speaking it is what gets it learnt while LearnPhrases is
            // on.
            grids.Touch("Park");
            grids.Touch("Speak");

            // The phrase is learnt in the background: "see" is typed again until it is offered.
            Phones.WaitUntil(() =>
            {
                // Each try clears the text and types "see" again, then waits up to 500 ms for the
                // history to offer the phrase, compared without regard to case. WaitUntil repeats
                // the try until one succeeds.
                grids.Touch("Clear");
                grids.Touch("See");
                return System.Threading.SpinWait.SpinUntil(() => History(grids).Contains("See you at the park", StringComparer.OrdinalIgnoreCase), 500);
            }, "The phrase offered");

            // Chosen, it takes the place of its start.
            grids.Touch(History(grids).First(h => h.Equals("see you at the park", StringComparison.OrdinalIgnoreCase)));
            // Single expects exactly one symbol workspace cell on the grid.
            var box = grids.Window.Viewer.Grid.Cells.Select(c => c.Content).OfType<SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox;
            // Waits up to 5 s for the text to move away from "See". The assertion then expects the
            // whole phrase in its place, followed by a space.
            System.Threading.SpinWait.SpinUntil(() => box.Document.Text != "See", 5000);
            Assert.Equal("See you at the park ", box.Document.Text);
        }

        [Fact]
        public async Task PhrasesSpokenAsTheyAreTypedAreStoredOnceAndOfferedOnceForTheirWords()
        {
            _ = ProgramFixture.Root;
            // Both settings are saved here and put back in finally, because every later test
            // shares this user.
            var (learnPhrases, speakWords) = (GridApp.User.Settings.DictionarySettings.LearnPhrases, GridApp.User.Settings.SpeechSettings.SpeakWords);
            GridApp.User.Settings.DictionarySettings.LearnPhrases = true;
            GridApp.User.Settings.SpeechSettings.SpeakWords = true;
            try
            {
                // Every phrase starts with "bring", so typing "bring" once can bring up all five
                // offers.
                var said = new[] { ("Umbrella", "bring the red umbrella tomorrow"), ("Coat", "bring the blue coat today"), ("Hat", "bring the green hat later"),
                    ("Boots", "bring the old boots now"), ("Scarf", "bring the warm scarf tonight") };
                // Six history cells are one more than the five phrases, so every offer has room.
                // Each phrase button inserts its text and then speaks it.
                using var grids = await OpenAsync("Chat", Grid("Start", new[] { Special("Workspace", "Chat"), Button("Clear", Command("Action.Clear")),
                        Button("Bring", Command("Action.InsertText", ("text", TextParameter("bring")))) }
                    .Concat(Enumerable.Repeat(Special("AutoContent", "Chat.History"), 6))
                    .Concat(said.Select(s => Button(s.Item1, Command("Action.InsertText", ("text", TextParameter(s.Item2))), Command("Action.Speak")))).ToArray()));

                // Each phrase is spoken as it is typed and then spoken again, and both learn it at once in the background.
                // Each learning may or may not meet the other, so several phrases are spoken.
                foreach (var (caption, _) in said)
                {
                    // Clearing first means each phrase is typed and spoken on its own.
                    grids.Touch("Clear");
                    grids.Touch(caption);
                }
                // The phrase repository chosen is the one for the current grid set's language.
                var phrases = GridApp.GetUserPhraseRepository(GridApp.Locales[GridApp.CurrentGridSet.Settings.Language]);
                Phones.WaitUntil(() => said.All(s => phrases.FindPhrases(s.Item2, CancellationToken.None).Any()), "The phrases learnt");
                // A fixed pause that gives each phrase's second learning time to finish.
                Thread.Sleep(1000); // each phrase's other learning
                grids.Touch("Clear");
                grids.Touch("Bring");

                // Assert.Single checks that each phrase is stored once, even though it was learnt
                // twice.
                Assert.All(said, s => Assert.Single(phrases.FindPhrases(s.Item2, CancellationToken.None)));
                SpinWait.SpinUntil(() => History(grids).Length >= said.Length, 5000);
                // Both sides are sorted and the history is lower-cased, so neither order nor
                // capitals matter. Equal lists also show that each phrase is offered exactly once.
                Assert.Equal(said.Select(s => s.Item2).OrderBy(s => s), History(grids).Select(h => h.ToLowerInvariant()).OrderBy(h => h));
            }
            finally
            {
                (GridApp.User.Settings.DictionarySettings.LearnPhrases, GridApp.User.Settings.SpeechSettings.SpeakWords) = (learnPhrases, speakWords);
            }
        }

        private static string[] History(PlugInGridSet grids) =>
            grids.Window.Viewer.Grid.Cells.Where(c => c.Content.CellSubType == "Chat.History")
                .Select(c => c.Content.CaptionAndImageContent?.Caption).Where(c => c != null).ToArray();
    }
}
