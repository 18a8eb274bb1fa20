/*
 * Tests MelmeDexVoiceManager against a local server that refuses every key and credential check.
 * Each test checks the returned code, the exact requests sent, and that the voice folder stays
 * empty. xUnit builds a new instance for each test, so each test gets its own server, request log
 * and folder, and Dispose removes both.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace TonicStandard.Tests
{
    /// <summary>
    /// The catalogue and downloads against a voice server that knows no SDK key and no account:
    /// each entry stops at its first check with the code it documents and writes no voice.
    /// </summary>
    public class MelmeDexVoiceManagerTests : IDisposable
    {
        private const string Key = "YOUR_MELMEDEX_CUSTOMER_KEY";
        /// <summary>
        /// Constructing the server points the manager's shared server address at it until Dispose.
        /// </summary>
        private readonly RefusingVoiceServer _server = new RefusingVoiceServer();
        private readonly string _voices = Path.Combine(Path.GetTempPath(), "melmedex-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Disposing the server first restores the previous server address before the folder is
            // deleted.
            _server.Dispose();
            Directory.Delete(_voices, true);
        }

        [Fact]
        public async Task GenericCatalogue_UnknownSdkKey_Returns4()
        {
            var manager = new MelmeDexVoiceManager(Key, _voices);

            Assert.Equal("4", await manager.get_generic_voices_infoAsync("en-gb;en-us"));
            // Only the key check is sent. A refused key stops the catalogue request before any
            // further call.
            Assert.Equal(new[] { ("/api/sdkCheck", "SDKString=" + Key) }, _server.Requests);
        }

        [Fact]
        public async Task PersonalisedCatalogue_WrongCredentials_Returns3_BeforeTheKeyIsChecked()
        {
            var manager = new MelmeDexVoiceManager(Key, _voices);

            // The credential check goes out first, and a refusal returns 3 without sending the key
            // check.
            Assert.Equal("3", await manager.get_personalised_voices_infoAsync("someone@example.org", "wrong"));
            Assert.Equal(new[] { ("/helo", "email=someone@example.org&password=wrong") }, _server.Requests);
        }

        [Fact]
        public async Task GenericDownload_UnknownSdkKey_Returns4_AndWritesNoVoice()
        {
            var manager = new MelmeDexVoiceManager(Key, _voices);

            // Only the key check is sent, and no file may be written into the voice folder.
            Assert.Equal("4", await manager.download_generic_voice_fileAsync("SUVoice_en_GB_harry_2", 2));
            Assert.Equal(new[] { ("/api/sdkCheck", "SDKString=" + Key) }, _server.Requests);
            Assert.Empty(Directory.GetFiles(_voices));
        }

        [Fact]
        public async Task PersonalisedDownload_WrongCredentials_Returns3_AndWritesNoVoice()
        {
            var manager = new MelmeDexVoiceManager(Key, _voices);

            Assert.Equal("3", await manager.download_personalised_voice_fileAsync("SUVoice_en_GB_esme_MD", 2, "someone@example.org", "wrong"));
            Assert.Equal(new[] { ("/helo", "email=someone@example.org&password=wrong") }, _server.Requests);
            Assert.Empty(Directory.GetFiles(_voices));
        }

        [Fact]
        public void IsVoiceDownloaded_LooksForTheModelOfThatVersion()
        {
            var manager = new MelmeDexVoiceManager(Key, _voices);
            // The model name joins the voice id, "_v" and the version.
            File.WriteAllText(Path.Combine(_voices, "SUVoice_en_GB_harry_2_v2.model"), "version=2\n");

            Assert.True(manager.is_voice_downloaded("SUVoice_en_GB_harry_2", 2));
            Assert.False(manager.is_voice_downloaded("SUVoice_en_GB_harry_2", 3));
            // An empty id never finds a model, even though a version-2 file is present.
            Assert.False(manager.is_voice_downloaded("", 2));
        }
    }
}
