/*
 * Tests that MelmeDexEngine speaks with a version-numbered model file from a private temporary
 * voice folder. They cover how it hands audio to a callback, its result codes for refused or
 * missing models, and stopping from inside the callback. Each test instance gets its own folder,
 * and Dispose deletes the folder recursively.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace TonicStandard.Tests
{
    public class MelmeDexEngineTests : IDisposable
    {
        private const string Model = "version=2\nlanguage=en-gb\ngender=male\n";
        private readonly string _voices = Path.Combine(Path.GetTempPath(), "melmedex-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Model files are named "{id}_v{version}.model". For example, ("SUVoice_en_GB_harry", 2)
        /// writes "SUVoice_en_GB_harry_v2.model".
        /// </summary>
        private void AddModel(string id, int version, string model) =>
            File.WriteAllText(Path.Combine(_voices, $"{id}_v{version}.model"), model);

        public void Dispose() => Directory.Delete(_voices, true);

        [Fact]
        public async Task Speak_HandsOnTheAudioOfTheText_AndThenIsNoLongerSpeaking()
        {
            var engine = new MelmeDexEngine(_voices);
            AddModel("SUVoice_en_GB_harry", 2, Model);
            var samples = 0;

            // Sums the duration of each chunk handed to the callback, to measure how much audio
            // the text produced.
            var result = await engine.speak("SUVoice_en_GB_harry", 2, "Héllo there, £5", 0, 1, (signal, offset, duration) => samples += duration);

            Assert.Equal(0, result);
            // The total must lie between half a second and five seconds at 16000 samples per
            // second.
            Assert.InRange(samples, 16000 / 2, 16000 * 5);
            Assert.Equal(16000, engine.get_sample_rate("SUVoice_en_GB_harry", 2));
            Assert.False(engine.is_speaking());
        }

        [Fact]
        public async Task Speak_RefusesModelsBoundElsewhere_AndMissingModels()
        {
            var engine = new MelmeDexEngine(_voices);
            AddModel("library", 2, Model + "library=another-library\n");
            AddModel("device", 2, Model + "device=another-machine\n");
            // Throws on any audio, so these refusals must end before any signal is produced.
            SpeakCallback none = (signal, offset, duration) => throw new InvalidOperationException("no audio expected");

            // A model bound to another library gives 5, one bound to another device gives 6, and
            // an absent model file gives 2.
            Assert.Equal(5, await engine.speak("library", 2, "Hello", 0, 1, none));
            Assert.Equal(6, await engine.speak("device", 2, "Hello", 0, 1, none));
            Assert.Equal(2, await engine.speak("missing", 2, "Hello", 0, 1, none));
        }

        [Fact]
        public async Task Stop_EndsTheSpeechEarly()
        {
            var engine = new MelmeDexEngine(_voices);
            AddModel("SUVoice_en_GB_harry", 8, "version=8\nlanguage=en-gb\n");
            var chunks = 0;

            var result = await engine.speak("SUVoice_en_GB_harry", 8, "one two three four five six seven eight nine ten eleven twelve",
                0, 1, (signal, offset, duration) => { chunks++; engine.stop(); });

            Assert.Equal(0, result);
            Assert.Equal(1, chunks);
            Assert.Equal(48000, engine.get_sample_rate("SUVoice_en_GB_harry", 8));
        }
    }
}
