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
        private static Voice VoiceOf(SpeechEngine engine, string engineId, string name = null) =>
            engine.Voices.First(v => v.Id != null && v.Id.StartsWith(engineId + ":") && (name == null || v.CharacterName == name));

        [Fact]
        public void Speak_ToTheDevice_RaisesTheWordPositionsOfTheTextThenStops()
        {
            using var machine = new SpeechMachine();
            machine.AddNuanceVoice("Serena", "ENG", "British English", "Female", "en-GB");
            using var engine = new SpeechEngine(new TestLicences());
            var utterance = new Utterance(engine);
            engine.Voice = VoiceOf(engine, "NUANCE");

            engine.Speak("Hello there world");
            Assert.True(engine.IsSpeaking());

            Assert.True(utterance.WaitStopped());
            Assert.Equal(new[] { 0, 6, 12 }, utterance.Words);
            Assert.Equal("started", utterance.Events.First());
            Assert.Equal("stopped", utterance.Events.Last());
            Assert.False(engine.IsSpeaking());
        }

        [Fact]
        public void Speak_Sapi5_MapsWordPositionsBackThroughTheEscapedMarkup()
        {
            using var machine = new SpeechMachine();
            using var engine = new SpeechEngine(new TestLicences());
            var utterance = new Utterance(engine);
            engine.Voice = VoiceOf(engine, "SAPI5", "English (Great Britain)");

            const string text = "Fish & <chips> please";
            engine.Speak(text);

            Assert.True(utterance.WaitStopped());
            Assert.Contains(0, utterance.Words);
            Assert.Contains(text.IndexOf("chips"), utterance.Words);
            Assert.Contains(text.IndexOf("please"), utterance.Words);
        }
    }
}
