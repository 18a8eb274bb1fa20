/*
 * Drives speaking and wave writing through the speech engine on a temporary SpeechMachine,
 * recording each speech's events with an Utterance. Word events must report character positions in
 * the text as given, even where SAPI5 markup escaping or eSpeak NG's placement could shift them.
 * Forced word events walk the text word by word with one final stop, waves come out at the rate
 * asked, and StopSpeaking cuts speech short. SAPI5 voices are used without installing anything,
 * while Nuance voices are written to the machine first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using NAudio.Wave;
using SyreVan.SpeechLib;

namespace SyreVan.Speech.Tests
{
    public class SpeakTests
    {
        /// <summary>
        /// Takes the first voice whose id starts with the engine prefix and a colon, and has the
        /// given character name if one is passed. First throws when no voice matches.
        /// </summary>
        private static Voice VoiceOf(SpeechEngine engine, string engineId, string name = null) =>
            engine.Voices.First(v => v.Id != null && v.Id.StartsWith(engineId + ":") && (name == null || v.CharacterName == name));

        [Fact]
        public void Speak_ToTheDevice_RaisesTheWordPositionsOfTheTextThenStops()
        {
            using var machine = new SpeechMachine();
            machine.AddNuanceVoice("Serena", "ENG", "British English", "Female", "en-GB");
            using var engine = new SpeechEngine();
            var utterance = new Utterance(engine);
            engine.Voice = VoiceOf(engine, "NUANCE");

            // Speak returns while speech goes on, so IsSpeaking is already true here and turns
            // false only after the stop event.
            engine.Speak("Hello there world");
            Assert.True(engine.IsSpeaking());

            Assert.True(utterance.WaitStopped());
            // Positions are character offsets into the text: Hello at 0, there at 6 and world at
            // 12.
            Assert.Equal(new[] { 0, 6, 12 }, utterance.Words);
            Assert.Equal("started", utterance.Events.First());
            Assert.Equal("stopped", utterance.Events.Last());
            Assert.False(engine.IsSpeaking());
        }

        [Fact]
        public void Speak_Sapi5_MapsWordPositionsBackThroughTheEscapedMarkup()
        {
            using var machine = new SpeechMachine();
            using var engine = new SpeechEngine();
            var utterance = new Utterance(engine);
            engine.Voice = VoiceOf(engine, "SAPI5", "English (Great Britain)");

            // The ampersand and angle brackets must be escaped in SAPI5 markup, which lengthens
            // the text the voice reads. The positions raised must still be those in this string:
            // chips at 8 and please at 15.
            const string text = "Fish & <chips> please";
            engine.Speak(text);

            Assert.True(utterance.WaitStopped());
            Assert.Contains(0, utterance.Words);
            Assert.Contains(text.IndexOf("chips"), utterance.Words);
            Assert.Contains(text.IndexOf("please"), utterance.Words);
        }

        [Fact]
        public void Speak_Sapi5_VoiceOfALongerCultureName_RaisesTheWordPositionsOfTheText()
        {
            using var machine = new SpeechMachine();
            using var engine = new SpeechEngine();
            var utterance = new Utterance(engine);
            engine.Voice = VoiceOf(engine, "SAPI5", "Spanish (Latin America)");
            // The language code must keep the full three-digit region, and positions must still
            // map back to the text, with mios at 12.
            Assert.Equal("es-419", engine.Voice.LanguageCode);

            const string text = "hola amigos mios";
            engine.Speak(text);

            Assert.True(utterance.WaitStopped());
            Assert.Contains(0, utterance.Words);
            Assert.Contains(text.IndexOf("mios"), utterance.Words);
        }
    
        [Fact]
        public void Speak_Sapi5_AfterAPhraseWithAOneLetterWord_RaisesTheLastWordWhereItStarts()
        {
            using var machine = new SpeechMachine();
            using var engine = new SpeechEngine();
            engine.Voice = VoiceOf(engine, "SAPI5", "English (Great Britain)");

            // eSpeak NG puts the first word after such a phrase at no position: that word is left out, the others keep theirs
            foreach (var text in new[] { "I want ", "a drink ", "I want a drink ", "hello world" })
            {
                // A new Utterance for each text, since each one's stop signal fires only once.
                var utterance = new Utterance(engine);
                engine.Speak(text);
                Assert.True(utterance.WaitStopped());
                Assert.Contains(text.TrimEnd().LastIndexOf(' ') + 1, utterance.Words);
            }
        }
    
        [Fact]
        public void CreateWav_WritesTheSpokenTextAsAWaveOfTheFormatAsked()
        {
            using var machine = new SpeechMachine();
            machine.AddNuanceVoice("Serena", "ENG", "British English", "Female", "en-GB");
            using var engine = new SpeechEngine();
            engine.Voice = VoiceOf(engine, "NUANCE");

            // The format asked for fixes the wave's sample rate, here 16000 Hz, 16-bit and mono.
            var wav = engine.CreateWav("Hello there world", new WaveFormat(16000, 16, 1));
            using (var reader = new WaveFileReader(new MemoryStream(wav)))
            {
                Assert.Equal(16000, reader.WaveFormat.SampleRate);
                Assert.InRange(reader.TotalTime.TotalSeconds, 0.5, 5);
            }

            var file = Path.Combine(machine.Root, "hello.wav");
            // CreateWavFile takes a path and just a sample rate. The file lies under the machine's
            // root, so Dispose removes it.
            engine.CreateWavFile("Hello", file, 8000);
            using (var reader = new WaveFileReader(file))
                Assert.Equal(8000, reader.WaveFormat.SampleRate);
        }

        [Fact]
        public void ForceWordEvents_SpeaksWordByWord_WithThePositionsOfTheWholeText()
        {
            using var machine = new SpeechMachine();
            machine.AddNuanceVoice("Serena", "ENG", "British English", "Female", "en-GB");
            using var engine = new SpeechEngine();
            var utterance = new Utterance(engine);
            engine.Voice = VoiceOf(engine, "NUANCE");
            engine.ForceWordEvents = true;
            engine.WordPauseTime = 10;

            engine.Speak(" one  two three");

            Assert.True(utterance.WaitStopped());
            // Offsets stay those of the whole text, leading and double spaces included: one at 1,
            // two at 6, three at 10. The separate word speeches still raise a single stopped event
            // in all.
            Assert.Equal(new[] { 1, 6, 10 }, utterance.Words);
            Assert.Equal(1, utterance.Events.Count(e => e == "stopped"));
        }

        [Fact]
        public void StopSpeaking_EndsTheSpeechInProgress()
        {
            using var machine = new SpeechMachine();
            using var engine = new SpeechEngine();
            var utterance = new Utterance(engine);
            engine.Voice = VoiceOf(engine, "SAPI5", "English (Great Britain)");
            // Twenty repeats of five words make a hundred words, far longer than the stop takes.
            var text = string.Join(" ", Enumerable.Repeat("this goes on and on", 20));

            engine.Speak(text);
            // Waits up to ten seconds for the first word so that the stop lands mid-speech; the
            // result of the wait is not checked.
            SpinWait.SpinUntil(() => utterance.Words.Count > 0, TimeSpan.FromSeconds(10));
            engine.StopSpeaking();

            Assert.True(utterance.WaitStopped(2));
            Assert.False(engine.IsSpeaking());
            // Fewer than twenty of the hundred possible word events show that the speech was cut
            // short.
            Assert.True(utterance.Words.Count < 20);
        }
    }
}
