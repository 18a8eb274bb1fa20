/*
 * Checks the voice cache when the voice server refuses a download. The cache must throw with the
 * server's result, make no request past the check, and keep listing the voices already on disk.
 * CatalogueVoice is a plain settable IGenericVoiceInfo used to pass a catalogue entry.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Speech.MelmeDex;
using SyreVan.Speech.SpeechEngines.MelmeDex;
using TonicStandard.Tests;

namespace SyreVan.Speech.Tests
{
    public class VoiceCacheTests
    {
        private sealed class CatalogueVoice : IGenericVoiceInfo
        {
            public string Id { get; set; }
            public int Version { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string Locale { get; set; }
            public VoiceGender Gender { get; set; }
            public VoiceAge Age { get; set; }
        }

        [Fact]
        public async Task DownloadRefusedForItsKey_AddsNoVoice_AndTheCacheStillListsItsVoices()
        {
            using var machine = new SpeechMachine();
            using var server = new RefusingVoiceServer();
            machine.AddMelmeDexVoice("SUVoice_en_GB_harry", 2, "Harry", "version=2\nlanguage=en-gb\ngender=male\n");
            var cache = new VoiceCache();

            // ThrowsAsync requires exactly Exception, not a subclass. Ruby is not installed, so a
            // successful download would have added her.
            var error = await Assert.ThrowsAsync<Exception>(() => cache.DownloadGenericVoice(new CatalogueVoice { Id = "SUVoice_en_GB_ruby", Version = 8, Name = "Ruby" }));

            Assert.Equal("Failed to download generic voice file. Result was 4", error.Message);
            // Only the check request reaches the server, so the refusal stops the cache before any
            // file is fetched.
            Assert.Equal(new[] { "/api/sdkCheck" }, server.Requests.Select(r => r.Path));
            // Harry, written by the machine, is still listed by id and version, and no Ruby entry
            // appears.
            Assert.Equal(new[] { ("SUVoice_en_GB_harry", 2) }, cache.EnumerateDownloadedGenericVoices().Select(v => (v.Id, v.Version)));
        }
    }
}
