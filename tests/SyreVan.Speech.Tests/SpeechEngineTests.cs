/*
 * Installs one voice for each file-based engine, then checks the engine's voice list and device
 * list. The voice list opens with the No Speech entry, and the engines' id prefixes first appear
 * in a fixed order, SAPI5 included though no SAPI5 voice is installed.
 */
using System.Linq;
using SyreVan.SpeechLib;

namespace SyreVan.Speech.Tests
{
    public class SpeechEngineTests
    {
        [Fact]
        public void Voices_StartWithNoSpeech_ThenTheEnginesInTheirOrder()
        {
            using var machine = new SpeechMachine();
            machine.AddNuanceVoice("Serena", "ENG", "British English", "Female", "en-GB");
            machine.AddCereVoice("Heather", "en", "GB", "female");
            machine.AddWelderiaVoice("Daisy22k", "en-GB", "Female", "Adult");
            machine.AddMelmeDexVoice("SUVoice_en_GB_harry", 2, "Harry", "version=2\nlanguage=en-gb\ngender=male\n");
            using var engine = new SpeechEngine();

            var voices = engine.Voices.ToList();
            Assert.Equal("No Speech", voices[0].LongName);
            // The prefix before the colon names the engine. Distinct keeps first appearances, so
            // this checks the order in which engines first appear.
            var engines = voices.Skip(1).Select(v => v.Id.Split(':')[0]).Distinct().ToList();
            Assert.Equal(new[] { "WELDERIA", "NUANCE", "SAPI5", "CEREVOICE", "MELMEDEX" }, engines);
            Assert.Equal(new[] { "Speakers (Stand-in Audio)" }, engine.Devices);
        }
    }
}
