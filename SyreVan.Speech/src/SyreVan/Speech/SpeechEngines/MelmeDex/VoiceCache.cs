/*
 * Manages a folder of downloaded generic voices. The constructor settles the folder and builds the
 * voice manager on it, DownloadGenericVoice fetches a voice and then writes a JSON .info file
 * beside it, and EnumerateDownloadedGenericVoices reads those .info files back to list what is
 * present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NAudio.Wave;
using Newtonsoft.Json;
using SyreVan.Speech.MelmeDex;
using SyreVan.Speech.SpeechEngines.MelmeDex.API;
using TonicStandard;

namespace SyreVan.Speech.SpeechEngines.MelmeDex
{
    public class VoiceCache
    {
        private readonly MelmeDexVoiceManager _voiceManager;

        public VoiceCache(string? voicesFolderPath = default)
        {
            // A null or empty path selects the default folder under the roaming application data
            // directory, which is created if needed; a supplied path is used as given and is not
            // created.
            if (string.IsNullOrEmpty(voicesFolderPath))
            {
                var localApp = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                Path = System.IO.Path.Combine(localApp, "Lorladex", "Grid 3", "Voices", "MelmeDex");
                Directory.CreateDirectory(Path);
            }
            else
            {
                Path = voicesFolderPath;
            }

            _voiceManager = new MelmeDexVoiceManager("YOUR_MELMEDEX_CUSTOMER_KEY", Path);
        }
        public string Path { get; }

        public async Task DownloadGenericVoice(IGenericVoiceInfo voiceInfo)
        {
            var result = await _voiceManager.download_generic_voice_fileAsync(voiceInfo.Id, voiceInfo.Version);
            // The manager reports success as the string "0"; any other result throws before the
            // .info file is written, so the voice will not be listed.
            if (result != "0")
                throw new Exception("Failed to download generic voice file. Result was " + result);

            // A voice with Id "abc" and Version 3 is recorded as "abc_v3.info"; downloading the
            // same Id and version again overwrites that file.
            await File.WriteAllTextAsync(System.IO.Path.Combine(Path, $"{voiceInfo.Id}_v{voiceInfo.Version}.info"), JsonConvert.SerializeObject(voiceInfo));
        }

        public IEnumerable<IGenericVoiceInfo> EnumerateDownloadedGenericVoices()
        {
            // The query is lazy, so the files are read only when the result is enumerated; if
            // "abc_v1.info" and "abc_v3.info" both exist, only the version 3 entry is returned.
            return Directory.EnumerateFiles(Path, "*.info")
                .Select(path => JsonConvert.DeserializeObject<GenericVoiceInfo>(File.ReadAllText(path))!) //Read raw voice info json files as voice info instances
                .GroupBy(info => info.Id) //Group by the same voices
                .Select(group => group.OrderByDescending(v => v.Version).First()); //Select the most recent of each voice
        }
    }
}
