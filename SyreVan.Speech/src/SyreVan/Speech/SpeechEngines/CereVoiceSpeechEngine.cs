/*
 * Wraps a native CereVoice synthesiser as a speech engine whose audio goes through a renderer set
 * to 48 kHz, 16-bit mono. GetVoices reads metadata from each non-empty file in the voices folder.
 * Speak queues the chunk in the renderer and gets a channel from the channel mapper, which was
 * built with CreateChannel and DeleteChannel as its callbacks. It then points the channel's
 * callback at the renderer's playback or WAV-file handler, builds SSML and runs synthesis on a
 * background task. StopSpeaking raises the renderer's Abort flag, waits for that task, then clears
 * the renderer. CancelSpeech is handed to the renderer and cancels every mapped channel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NAudio.Wave;
using SyreVan.Speech.SpeechEngines.Audio;
using SyreVan.Speech.SpeechEngines.CereVoice;
using SyreVan.Speech.SpeechManager;
 
namespace SyreVan.Speech.SpeechEngines
{
    internal class CereVoiceSpeechEngine : ISpeechEngine, IDisposable
    {
        /// <summary>
        /// Sample rate for the renderer's WaveFormat, which the constructor pairs with 16 bits per
        /// sample and one channel.
        /// </summary>
        private const int _voiceSampleRate = 48000;
 
        private readonly string _voicesPath;
        private readonly ChannelMapper _channelMapper;
 
        private CereVoiceRenderer _renderer;
        private CereVoiceEngine _cereVoiceEngine;
        private Task _speechTask;
 
        public CereVoiceSpeechEngine(string rootPath)
        {
            _voicesPath = Path.Combine(rootPath, "voices");
            // The mapper holds the two delegates that load a voice and open its channel, or unload
            // the voice again.
            _channelMapper = new ChannelMapper(CreateChannel, DeleteChannel);
 
            // Speech output
            _renderer = new CereVoiceRenderer(new WaveFormat(_voiceSampleRate, 16, 1), Name, CancelSpeech);
 
            // CereVoice engine
            string pathToBin = Path.Combine(rootPath, "bin");
            _cereVoiceEngine = new CereVoiceEngine(pathToBin);
        }
 
        /// <summary>
        /// Get engine identifier.
        /// </summary>
        public string Id
        {
            get { return "CEREVOICE"; }
        }
 
        public int SortOrder
        {
            get { return 5; }
        }
 
        /// <summary>
        /// Get engine name.
        /// </summary>
        public string Name
        {
            get { return "CereVoice 4.0"; }
        }
 
        /// <summary>
        /// Capabilities of this engine.
        /// </summary>
        public IEnumerable<SpeechEngineCapabilities> Capabilities
        {
            get
            {
                yield return SpeechEngineCapabilities.ChangeSpeed;
                yield return SpeechEngineCapabilities.ChangePitch;
                yield return SpeechEngineCapabilities.WordEvents;
                yield return SpeechEngineCapabilities.ForceWordEvents;
                yield return SpeechEngineCapabilities.CreateWav;
                yield return SpeechEngineCapabilities.ChangeDevice;
            }
        }
 
        /// <summary>
        /// Get CereVoice voices.
        /// </summary>
        /// <param name="sensoryFolder"></param>
        /// <returns></returns>
        public IEnumerable<SpeechEngineVoice> GetVoices(string sensoryFolder)
        {
            // Zero-length files are skipped before any metadata is read, and each remaining file
            // yields one voice as the caller enumerates, not when GetVoices is called.
            foreach (string voiceFile in Directory.EnumerateFiles(_voicesPath).Where(x => new FileInfo(x).Length > 0))
            {
                string expressionName = CereVoiceEngine.GetVoiceFileInfo(voiceFile, "VOICE_NAME");
                string languageCodeIso = CereVoiceEngine.GetVoiceFileInfo(voiceFile, "LANGUAGE_CODE_ISO");
                string countryCodeIso = CereVoiceEngine.GetVoiceFileInfo(voiceFile, "COUNTRY_CODE_ISO");
                // The ISO codes are joined into a culture name, for example "en" and "GB" give
                // "en-GB", and CultureInfo supplies the readable language used in the display
                // name.
                string languageCode = string.Concat(languageCodeIso, "-", countryCodeIso);
                string displayLanguage = new CultureInfo(languageCode).DisplayName;
 
                string sex = CereVoiceEngine.GetVoiceFileInfo(voiceFile, "SEX");
 
                //NB - Gender comes from the voice file, age from the voice name
                var gender = CereProcVoices.GetVoiceGender(sex);
                var age = CereProcVoices.GetVoiceAgeFromName(expressionName);
 
                var region = CereProcVoices.GetVoiceDisplayRegion(expressionName);
 
                // The voice file path goes in the slot that CreateChannel later reads as
                // InternalId to load the voice, and an empty region is passed as null.
                yield return new SpeechEngineVoice(this, "CereVoice_" + expressionName,
                    expressionName,
                    expressionName + " - " + displayLanguage,
                    voiceFile, expressionName, languageCode,
                    gender, age, 0, string.IsNullOrEmpty(region) ? null : region);
            }
        }
 
        /// <summary>
        /// Speak a chunk of text.
        /// </summary>
        /// <param name="speechChunk"></param>
        /// <returns></returns>
        public Task Speak(SpeechChunk speechChunk)
        {
            // Resets the flag that StopSpeaking sets, so a new chunk is not treated as aborted.
            _renderer.Abort = false;
 
            // Queue the audio (or file data) in the renderer
            var chunkQueue = _renderer.Enqueue(speechChunk);
 
            try
            {
                // Speed is clamped to at least 1, so a chunk speed of 0 or -5 is sent to the SSML
                // as 1.
                var speed = Math.Max(1, speechChunk.Speed);
 
                var channel = _channelMapper.GetChannelForVoice(speechChunk.Voice);
                // The callback is set on every call because the same channel can serve both cases:
                // a null WavStream means live playback, otherwise audio goes to the WAV-file
                // handler.
                _cereVoiceEngine.SetCallback(channel, speechChunk.WavStream == null ? _renderer.WaveCallback : _renderer.WavFileCallback);
                string text = TextSubstitution.ApplySubstitutions(speechChunk.Text, TextSubstitutionType.Special,
                    speechChunk.CharPositions);
                var xml = SSML.Create(text, speechChunk.Voice.LanguageCode, 
                    speechChunk.Pitch, speed, true);
                
                //Run this as a background task so we don't block the UI thread
                _speechTask = Task.Run(() =>
                {
                    _cereVoiceEngine.Speak(channel, xml, 1);
                });
                return _speechTask;
            }
            catch
            {
                // Marks the chunk queued above as ended before rethrowing, so a failure during
                // setup does not leave it pending. Errors thrown inside the background task come
                // out through the returned task instead.
                chunkQueue.OnEnded();
                throw;
            }
        }
 
        /// <summary>
        /// Stop all current and pending speech.
        /// </summary>
        public void StopSpeaking()
        {
            // The flag is raised before the wait, so the renderer sees it while the synthesis call
            // may still be running.
            _renderer.Abort = true;
 
            // Wait for cereproc to stop speaking
            _speechTask?.Wait();
            _speechTask = null;
 
            // Clearing happens only after synthesis has returned, so no audio from the stopped
            // call arrives after the clear.
            _renderer.Clear(true);
        }
 
        /// <summary>
        /// Cancel current speech on all channels.
        /// </summary>
        private void CancelSpeech()
        {
            // Cancels on every channel the mapper holds, not only the current voice's channel.
            foreach (var channel in _channelMapper.AllChannels)
            {
                _cereVoiceEngine.CancelSpeechOnChannel(channel);
            }
        }
 
        #region IDisposable Members
        /// <summary>
        /// Dispose engine.
        /// </summary>
        public void Dispose()
        {
            // Fields are nulled after disposal, so a second Dispose call does nothing.
            _renderer?.Dispose();
            _renderer = null;
 
            _cereVoiceEngine?.Dispose();
            _cereVoiceEngine = null;
        }
 
        private int CreateChannel(SpeechEngineVoice voice)
        {
            // The voice's licence is loaded along with its file path, and the handle returned by
            // OpenChannel for the voice's character name becomes the mapper's channel.
            var licence = CereVoiceLicence.GetLicence(voice);
            _cereVoiceEngine.LoadVoice(licence.Text, licence.Signature, "", voice.InternalId, CPRC_VOICE_LOAD_TYPE.CPRC_VOICE_LOAD_EMB_AUDIO);
            return _cereVoiceEngine.OpenChannel("", "", voice.CharacterName, "");
        }
 
        private void DeleteChannel(SpeechEngineVoice voice)
        {
            // Finds the first loaded voice whose name equals the voice's ExternalId, unloads it
            // and stops; a failed unload or no match is only logged as a warning.
            var voiceCount = _cereVoiceEngine.GetVoiceCount();
            for (int i = 0; i < voiceCount; i++)
            {
                var loadedVoiceName = _cereVoiceEngine.GetVoiceName(i);
                if (loadedVoiceName == voice.ExternalId)
                {
                    if (!_cereVoiceEngine.UnloadVoice(i))
                    {
                        Logger.Instance.Warn($"Unable to unload voice {voice.Name} at index {i}");
                    }
                    return;
                }
            }
            Logger.Instance.Warn($"Unable to unload voice {voice.Name} because it was not found");
        }
        #endregion
    }
}
