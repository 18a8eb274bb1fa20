/*
 * Checks the speech commands for the public voice and for the private, auditory voice. Each test
 * opens one grid whose cells run those commands, then waits on either the program's log or the
 * speech service's values, because commands take effect off the test's thread. The first two tests
 * capture the starting volume, speed, pitch and voice so that their expectations are relative to
 * these values, and the voice is restored in a finally block. The private-voice test also checks
 * that the public voice, volume and mute are left alone. The last test checks that consecutive
 * utterances each finish before the next one starts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Services;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>The speech cells: the public voice the grid set speaks with and the private voice of auditory feedback.</summary>
    public class SpeechTests
    {
        // A voice that needs no licence: eSpeak NG's American English through the OS speech engine.
        private const string America = @"SAPI5:HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices\Tokens\eSpeak_gmw_en-US";
        // A voice of a speech engine that needs a licence, which the tests' computer doesn't hold: once chosen, its licence check keeps it silent.
        private const string Daniel = "NUANCE:Daniel";

        /// <summary>
        /// The service is fetched from the global container on each access, so every read sees the
        /// live values the commands change.
        /// </summary>
        private static ISpeechService Speech => ServiceContainer.GlobalInstance.GetService<ISpeechService>();

        /// <summary>
        /// The log mark is taken before the cell runs so only entries written afterwards can match,
        /// and on failure the log since the mark becomes the assertion message.
        /// </summary>
        private static void Say(HeadlessGridWindow window, string cell, string logged)
        {
            var mark = LogMark;
            window.Execute(cell);
            Assert.True(WaitForLogSince(mark, logged), LogSince(mark));
        }

        /// <summary>Touches the cell; its command runs beside the viewer's queue, so the test waits for its effect.</summary>
        private static void Press(HeadlessGridWindow window, string cell, Func<int> value, int expected)
        {
            window.Execute(cell);
            // The result of SpinUntil is ignored; the Assert.Equal that follows reports the value
            // actually reached if the wait timed out.
            SpinWait.SpinUntil(() => value() == expected, TimeSpan.FromSeconds(5));
            Assert.Equal(expected, value());
        }

        /// <summary>
        /// Both voices share this 4-by-3 layout and differ only in command names; the set-volume
        /// command has its own name, so it is chosen by comparing the volume argument with the
        /// public volume command.
        /// </summary>
        private static string[] Cells(string speak, string voice, string mute, string volume, string speed, string pitch) => new[]
        {
            Cell(0, 0, "hello", speak),
            Cell(1, 0, "daniel", Command(voice, ("voice", Daniel))),
            Cell(2, 0, "america", Command(voice, ("voice", America))),
            Cell(3, 0, "mute", Command(mute)),
            Cell(0, 1, "louder", Command(volume + "Up")),
            Cell(1, 1, "quieter", Command(volume + "Down")),
            Cell(2, 1, "volume 30", Command(volume == "Speech.SpeechVolume" ? "Speech.SpeechSetVolume" : "Speech.AuditorySetVolume", ("volume", "30"))),
            Cell(0, 2, "faster", Command(speed + "Up")),
            Cell(1, 2, "slower", Command(speed + "Down")),
            Cell(2, 2, "higher", Command(pitch + "Up")),
            Cell(3, 2, "lower", Command(pitch + "Down")),
        };

        [Fact]
        public async Task SpeechCellsSpeakChangeTheVoiceAndSetVolumeSpeedAndPitch()
        {
            using var window = await OpenAsync(("Speech", Grid(4, 3, Cells(Command("Speech.SpeakNow", ("text", "Hello there")),
                "Speech.ChangeSpeechVoice", "Speech.SpeechMute", "Speech.SpeechVolume", "Speech.SpeechSpeed", "Speech.SpeechPitch"))));
            // Volume, speed and pitch each move in steps of 10, so every expected value below is
            // the captured start plus or minus 10.
            var (volume, speed, pitch) = (Speech.PublicVolume, Speech.PublicSpeed, Speech.PublicPitch);
            // This is the voice restored in the finally block.
            var sampleVoice = window.Viewer.GridSet.Locale.Settings.PublicVoice.Id;
            try
            {
                window.Execute("america");
                Assert.True(SpinWait.SpinUntil(() => window.Viewer.GridSet.Locale.Settings.PublicVoice.Id == America, TimeSpan.FromSeconds(5)));
                // Only the start of the log line is matched, up to the voice's display name
                // without its closing quote.
                Say(window, "hello", "Speaking 'Hello there' with 'English (America)");
                window.Execute("daniel");
                Assert.True(SpinWait.SpinUntil(() => window.Viewer.GridSet.Locale.Settings.PublicVoice.Id == Daniel, TimeSpan.FromSeconds(5)));
                // The licensed voice is chosen, but the log records that it is not licensed
                // instead of speaking.
                Say(window, "hello", "Voice 'Daniel' is not licensed");

                Press(window, "quieter", () => Speech.PublicVolume, volume - 10);
                Press(window, "louder", () => Speech.PublicVolume, volume);
                // Volume is capped at 100: with a start of 95, the second louder lands on 100 and
                // not 105.
                Press(window, "louder", () => Speech.PublicVolume, Math.Min(100, volume + 10));
                // This sets an absolute value, regardless of where the steps above left the
                // volume.
                Press(window, "volume 30", () => Speech.PublicVolume, 30);
                Press(window, "faster", () => Speech.PublicSpeed, speed + 10);
                Press(window, "slower", () => Speech.PublicSpeed, speed);
                Press(window, "higher", () => Speech.PublicPitch, pitch + 10);
                Press(window, "lower", () => Speech.PublicPitch, pitch);

                // Mute toggles, so two presses return it to unmuted.
                window.Execute("mute");
                Assert.True(SpinWait.SpinUntil(() => Speech.PublicMute, TimeSpan.FromSeconds(5)));
                window.Execute("mute");
                Assert.True(SpinWait.SpinUntil(() => !Speech.PublicMute, TimeSpan.FromSeconds(5)));
            }
            finally
            {
                // The voice chosen was saved with the user: the user's voice is saved back.
                window.Viewer.GridSet.Locale.Settings.PublicVoice.Id = sampleVoice;
                GridApp.User.Save(false, true);
            }
        }

        [Fact]
        public async Task AuditoryCellsSpeakWithThePrivateVoiceAndSetItsVolumeSpeedAndPitch()
        {
            using var window = await OpenAsync(("SpeechPrivate", Grid(4, 3, Cells(Command("Speech.SpeakNow", ("text", "Hello there"), ("useauditoryvoice", "True")),
                "Speech.ChangeAuditoryVoice", "Speech.AuditoryMute", "Speech.AuditoryVolume", "Speech.AuditorySpeed", "Speech.AuditoryPitch"))));
            // The public volume is captured here only to show that the private volume commands
            // leave it untouched.
            var (volume, speed, pitch) = (Speech.PrivateVolume, Speech.PrivateSpeed, Speech.PrivatePitch);
            var publicVolume = Speech.PublicVolume;
            var (sampleVoice, samplePublicVoice) = (window.Viewer.GridSet.Locale.Settings.PrivateVoice.Id, window.Viewer.GridSet.Locale.Settings.PublicVoice.Id);
            // The private voice does not speak over the public voice: stop what an earlier test may still be saying.
            Speech.StopSpeaking();
            try
            {
                window.Execute("america");
                Assert.True(SpinWait.SpinUntil(() => window.Viewer.GridSet.Locale.Settings.PrivateVoice.Id == America, TimeSpan.FromSeconds(5)));
                Say(window, "hello", "Speaking 'Hello there' with 'English (America)");
                window.Execute("daniel");
                Assert.True(SpinWait.SpinUntil(() => window.Viewer.GridSet.Locale.Settings.PrivateVoice.Id == Daniel, TimeSpan.FromSeconds(5)));
                Say(window, "hello", "Voice 'Daniel' is not licensed");
                // Choosing a private voice must not change the public one.
                Assert.Equal(samplePublicVoice, window.Viewer.GridSet.Locale.Settings.PublicVoice.Id);

                Press(window, "quieter", () => Speech.PrivateVolume, volume - 10);
                Press(window, "louder", () => Speech.PrivateVolume, volume);
                Press(window, "volume 30", () => Speech.PrivateVolume, 30);
                // Setting the private volume to 30 must not move the public volume.
                Assert.Equal(publicVolume, Speech.PublicVolume);
                Press(window, "faster", () => Speech.PrivateSpeed, speed + 10);
                Press(window, "slower", () => Speech.PrivateSpeed, speed);
                Press(window, "higher", () => Speech.PrivatePitch, pitch + 10);
                Press(window, "lower", () => Speech.PrivatePitch, pitch);

                window.Execute("mute");
                Assert.True(SpinWait.SpinUntil(() => Speech.PrivateMute, TimeSpan.FromSeconds(5)));
                // Muting the private voice leaves the public voice speaking.
                Assert.False(Speech.PublicMute);
                window.Execute("mute");
                Assert.True(SpinWait.SpinUntil(() => !Speech.PrivateMute, TimeSpan.FromSeconds(5)));
            }
            finally
            {
                // The voice chosen was saved with the user: the user's voice is saved back.
                window.Viewer.GridSet.Locale.Settings.PrivateVoice.Id = sampleVoice;
                GridApp.User.Save(false, true);
            }
        }

        /// <summary>
        /// Two chat phrases with one-letter words, the message, then a speak cell: each is said in turn and the program goes on
        /// (eSpeak NG puts the first word after such a phrase at no position in its text).
        /// </summary>
        [Fact]
        public async Task ChatPhrasesWithOneLetterWordsTheMessageAndASpeakCellAreEachSaidInTurn()
        {
            // Five cells in one row: the chat workspace, two phrase cells, the message speak cell
            // and a direct speak cell.
            using var window = await OpenAsync(("Chat", Grid(5, 1, SpecialCell(0, 0, "Workspace", "Chat"),
                Cell(1, 0, "I want", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("I want ")))),
                Cell(2, 0, "a drink", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("a drink ")))),
                Cell(3, 0, "Say it", Command("Action.Speak")),
                Cell(4, 0, "hello world", Command("Speech.SpeakNow", ("text", "hello world"))))));
            // Each phrase ends with a space, so the message spoken by Say it is the two phrases
            // run together, trailing space included.
            foreach (var (cell, text) in new[] { ("I want", "I want "), ("a drink", "a drink "), ("Say it", "I want a drink "), ("hello world", "hello world") })
            {
                Say(window, cell, $"Speaking '{text}'");
                // Waiting until the headless service reports the utterance finished makes each one
                // end before the next cell runs; after 20 seconds the test fails.
                Assert.True(((HeadlessSpeechService)Speech).WaitUntilSaid(TimeSpan.FromSeconds(20)));
            }
        }
    }
}
