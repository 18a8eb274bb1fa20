/*
 * Checks how the speech engine treats voices from three vendors installed on a SpeechMachine.
 * Downloaded MelmeDex voices are spoken at the sample rate their model gives, unless the model
 * names another device or another library. CereVoice and Welderia voices are listed with their
 * details but speak no words. Every test installs its voices before it creates the engine.
 */
using System.IO;
using System.Linq;
using NAudio.Wave;
using SyreVan.SpeechLib;

namespace SyreVan.Speech.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Model text for Harry; the second test adds one more line to it to bind the model
        /// elsewhere.
        /// </summary>
        private const string HarryModel = "version=2\nlanguage=en-gb\ngender=male\n";

        [Fact]
        public void MelmeDex_SpeaksADownloadedVoice_AtTheRateOfItsModel()
        {
            using var machine = new SpeechMachine();
            machine.AddMelmeDexVoice("SUVoice_en_GB_harry", 2, "Harry", HarryModel);
            machine.AddMelmeDexVoice("SUVoice_en_GB_ruby", 8, "Ruby", "version=8\nlanguage=en-gb\ngender=female\n");
            using var engine = new SpeechEngine();

            // Harry's version 2 model is expected to give 16000 Hz and Ruby's version 8 model
            // 48000 Hz. The voice is picked by character name, which must match exactly one listed
            // voice.
            foreach (var (name, rate) in new[] { ("Harry", 16000), ("Ruby", 48000) })
            {
                engine.Voice = engine.Voices.Single(v => v.CharacterName == name);
                // CreateWav returns the whole wave as bytes, and NAudio reads its header for the
                // rate and length. Three words must last between half a second and five seconds.
                using var reader = new WaveFileReader(new MemoryStream(engine.CreateWav("Hello there world")));
                Assert.Equal(rate, reader.WaveFormat.SampleRate);
                Assert.InRange(reader.TotalTime.TotalSeconds, 0.5, 5);
            }
        }

        [Fact]
        public void MelmeDex_ModelBoundElsewhere_IsNotSpoken()
        {
            using var machine = new SpeechMachine();
            // Both voices load Harry's model plus one binding line, to another device for one and
            // to another library for the other, and each is expected to be refused.
            machine.AddMelmeDexVoice("SUVoice_en_GB_harry", 2, "Harry", HarryModel + "device=another-machine\n");
            machine.AddMelmeDexVoice("SUVoice_en_GB_ruby", 2, "Ruby", HarryModel + "library=another-library\n");
            using var engine = new SpeechEngine();

            foreach (var name in new[] { "Harry", "Ruby" })
            {
                // The Utterance subscribes when it is constructed and its stop signal never
                // resets, so a fresh one is made for each voice before Speak.
                var utterance = new Utterance(engine);
                engine.Voice = engine.Voices.Single(v => v.CharacterName == name);
                engine.Speak("Hello there world");
                // Speech still ends with a stopped event even though nothing is spoken, and the
                // wave written for the same text holds no audio data.
                Assert.True(utterance.WaitStopped());
                using var reader = new WaveFileReader(new MemoryStream(engine.CreateWav("Hello there world")));
                Assert.Equal(0, reader.Length);
            }
        }

        [Fact]
        public void CereVoice_ListsItsVoices_ButTheEngineRefusesTheirLicence()
        {
            using var machine = new SpeechMachine();
            machine.AddCereVoice("Heather", "en", "GB", "female");
            using var engine = new SpeechEngine();
            var utterance = new Utterance(engine);

            // The engine derives Heather's details: en-GB from the separate language and country
            // codes, Female from the lower-case sex field, and a Scottish description that the
            // voice file never states.
            var heather = engine.Voices.Single(v => v.CharacterName == "Heather");
            Assert.Equal("en-GB", heather.LanguageCode);
            Assert.Equal(VoiceGender.Female, heather.Gender);
            Assert.Equal("Scottish", heather.Description);
            engine.Voice = heather;
            engine.Speak("Hello there world");

            // The refused licence shows as a speech that stops without a single word event.
            Assert.True(utterance.WaitStopped());
            Assert.Empty(utterance.Words);
        }

        [Fact]
        public void Welderia_ListsItsVoices_ButTheEngineRefusesItsLicence()
        {
            using var machine = new SpeechMachine();
            machine.AddWelderiaVoice("Daisy22k", "en-GB", "Female", "Kid2");
            using var engine = new SpeechEngine();
            var utterance = new Utterance(engine);

            // Welderia voices are found by an id made of the engine prefix and the file name. The
            // character name drops the 22k suffix, and the Kid2 age maps to Child.
            var daisy = engine.Voices.Single(v => v.Id == "WELDERIA:Daisy22k");
            Assert.Equal("Daisy", daisy.CharacterName);
            Assert.Equal(VoiceAge.Child, daisy.Age);
            engine.Voice = daisy;
            engine.Speak("Hello there world");

            Assert.True(utterance.WaitStopped());
            Assert.Empty(utterance.Words);
        }
    }
}
