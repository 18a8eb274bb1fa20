/*
 * Adapts MelmeDexEngine to ISpeechEngine: it lists voices already downloaded into a VoiceCache
 * and synthesizes chunks through MelmeDexRenderer. Speak queues the chunk with the renderer,
 * then runs synthesis on a pool thread behind a one-permit semaphore, so overlapping calls reach
 * the engine one at a time. An empty callback call marks the end of each chunk's audio. Synthesis
 * errors are logged rather than raised, so the returned task still completes normally.
 * StopSpeaking asks the engine to stop and clears queued audio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Speech.MelmeDex;
using SyreVan.Speech.SpeechEngines.Audio;
using SyreVan.Speech.SpeechEngines.MelmeDex;
using TonicStandard;
using static SyreVan.Logger;

namespace SyreVan.Speech.SpeechEngines
{
    internal class MelmeDexSpeechEngine : ISpeechEngine, IDisposable
    {
        private readonly VoiceCache _voiceCache;
        private readonly MelmeDexEngine _engine;
        private readonly MelmeDexRenderer _renderer, _renderer16k;

        /// <summary>
        /// voicesPath, null by default, is passed straight to VoiceCache. The engine is given the
        /// cache's Path, so both use the same voice folder.
        /// </summary>
        public MelmeDexSpeechEngine(string voicesPath = null) : this(new VoiceCache(voicesPath))
        {
        }

        /// <summary>
        /// It has one permit, so overlapping Speak calls run their synthesis one after another.
        /// </summary>
        private readonly SemaphoreSlim _speechLock = new SemaphoreSlim(1, 1);

        private MelmeDexSpeechEngine(VoiceCache voiceCache)
        {
            _voiceCache = voiceCache;
            _engine = new MelmeDexEngine(_voiceCache.Path);
            _renderer = new MelmeDexRenderer(48000);
            _renderer16k = new MelmeDexRenderer(16000);
        }

        public string Id => "MELMEDEX";
        public string Name => "MelmeDex";
        public int SortOrder => 6;
        public IEnumerable<SpeechEngineCapabilities> Capabilities
        {
            get
            {
                yield return SpeechEngineCapabilities.ChangeSpeed;
                yield return SpeechEngineCapabilities.ChangeVolume;
                yield return SpeechEngineCapabilities.ChangeDevice;
                yield return SpeechEngineCapabilities.CreateWav;
            }
        }

        /// <summary>
        /// The folder argument is ignored. Only voices already downloaded into the cache are
        /// listed, and each is reported with the age Twenties.
        /// </summary>
        public IEnumerable<SpeechEngineVoice> GetVoices(string _)
        {
            return _voiceCache.EnumerateDownloadedGenericVoices().Select(voice =>
                new SpeechEngineVoice(this,
                    "",
                    voice.Name,
                    voice.Name + " - " + voice.Description,
                    voice.Id ?? "",
                    voice.Id,
                    voice.Locale,
                    voice.Gender,
                    VoiceAge.Twenties,
                    voice.Version,
                    voice.Description));
        }

        public Task Speak(SpeechManager.SpeechChunk speechChunk)
        {
            // The voice's audio comes at its own rate: 48 kHz for version 8 voices, else 16 kHz
            var renderer = _engine.get_sample_rate(speechChunk.Voice.InternalId, speechChunk.Voice.Version) == 16000 ? _renderer16k : _renderer;
            var queue = renderer.Enqueue(speechChunk);
            // A chunk without a WavStream is played through WaveCallback; otherwise the audio goes
            // to WavFileCallback.
            var callback = speechChunk.WavStream == null ? renderer.WaveCallback : renderer.WavFileCallback;
            try
            {
                var task = Task.Run(async () =>
                {
                    // The wait happens inside the pool task, so Speak returns at once even while
                    // an earlier chunk is still speaking.
                    await _speechLock.WaitAsync();
                    try
                    {
                        // Speed is mapped through ScaleSpeed, and volume is divided by 100, so 80
                        // becomes 0.8.
                        var result = await _engine.speak(speechChunk.Voice.InternalId, speechChunk.Voice.Version, speechChunk.Text, ScaleSpeed(speechChunk.Speed), speechChunk.Volume / 100f, callback);

                        // A non-zero result is only logged; the flush call after it still runs.
                        if (result != 0)
                            Instance.Warn($"{nameof(MelmeDexSpeechEngine)}: speak returned {result}");

                        // On last buffer, flush
                        callback(default, 0, 0);
                    }
                    catch (Exception e)
                    {
                        // Exceptions are logged and swallowed, so the task never faults. When
                        // speak throws, the chunk is still flushed, so that it ends.
                        Instance.Error($"{nameof(MelmeDexSpeechEngine)}: failed to speak: {e}");
                        callback(default, 0, 0);
                    }
                    finally
                    {
                        // The permit is released in finally, so a failed chunk does not block the
                        // chunks waiting behind it.
                        _speechLock.Release();
                    }
                });

                // The catch below covers only queuing and starting the task; failures inside the
                // task never reach it.
                return task;
            }
            catch
            {
                queue.OnEnded();
                throw;
            }
        }

        /// <summary>
        /// Maps speed linearly: 0 gives -1, 50 gives 0, 75 gives 0.5 and 100 gives 1.
        /// </summary>
        private static float ScaleSpeed(int value)
        {
            // Docs note -1 corresponds to 50  WPM and +1 corresponds to 400 WPM
            return (value / ((float)50)) - 1;
        }

        public void StopSpeaking()
        {
            // The running task is not awaited here. It releases the semaphore itself once speak
            // returns.
            _engine.stop();
            _renderer.Clear();
            _renderer16k.Clear();
        }

        public void Dispose()
        {
            _renderer.Dispose();
            _renderer16k.Dispose();
        }
    }
}
