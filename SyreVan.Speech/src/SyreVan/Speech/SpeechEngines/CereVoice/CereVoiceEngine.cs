using System;

namespace SyreVan.Speech.SpeechEngines.CereVoice
{
    /// <summary>
    /// Simple wrapper of CereVoice SDK in C#
    /// Presents voices and synthesises by given speech estimation including words marks and an audio buffer
    /// </summary>
    internal class CereVoiceEngine : IDisposable
    {
        private SWIGTYPE_p_CPRCEN_engine _engine;

        public CereVoiceEngine(string binPath)
        {
            _engine = cerevoice_eng.CPRCEN_engine_new();
        }

        /// <summary>
        /// Returns specific info about a CereVoice voice file without loading an engine.
        /// </summary>
        /// <param name="voiceFile">Absolute path to a cer_query voice file</param>
        /// <param name="key">Name of the field</param>
        public static string GetVoiceFileInfo(string voiceFile, string key)
        {
            return cerevoice_eng.CPRCEN_engine_get_voice_file_info(voiceFile, key);
        }

        /// <summary>
        /// Loads a CereVoice voice
        /// </summary>
        /// <param name="licenceText">A valid text licence</param>
        /// <param name="licenceSignature">A valid signature from the licence text</param>
        /// <param name="configFile">Absolute path to a CereVoice SDK configuration file</param>
        /// <param name="voiceFile">Absolute path to a cer_query voice file</param>
        /// <param name="loadType">How much of the file to load</param>
        public void LoadVoice(string licenceText, string licenceSignature, string configFile, string voiceFile, CPRC_VOICE_LOAD_TYPE loadType)
        {
            var voiceIndex = cerevoice_eng.CPRCEN_engine_load_voice_licensestr(_engine, licenceText, licenceSignature, configFile, voiceFile, loadType);
            if (voiceIndex == 0)
                throw new Exception("Failed to load voice at " + voiceFile);
        }

        public bool UnloadVoice(int voiceIndex)
        {
            return cerevoice_eng.CPRCEN_engine_unload_voice(_engine, voiceIndex) != -1;
        }

        /// <summary>
        /// Open an audio channel for speaking on - all voices need to be loaded before this
        /// </summary>
        /// <param name="isoLanguageCode">The ISO code for the language to speak in</param>
        /// <param name="isoRegionCode">The ISO code for the region</param>
        /// <param name="voiceName">The label of the voice</param>
        /// <param name="sampleRate">The audio sample rate</param>
        /// <returns>The channel ID for opening the channel on e.g. Speak</returns>
        public int OpenChannel(string isoLanguageCode, string isoRegionCode, string voiceName, string sampleRate)
        {
            var channelId = cerevoice_eng.CPRCEN_engine_open_channel(_engine, isoLanguageCode, isoRegionCode, voiceName, sampleRate);
            if (channelId == 0)
                throw new Exception("Failed to open channel for voice " + voiceName);

            return channelId;
        }

        public int GetVoiceCount()
        {
            return cerevoice_eng.CPRCEN_engine_get_voice_count(_engine);
        }

        public string GetVoiceName(int voiceIndex)
        {
            return cerevoice_eng.CPRCEN_engine_get_voice_info(_engine, voiceIndex, "VOICE_NAME");
        }

        public void SetCallback(int channel, cerevoice_eng.ChannelCallback callback)
        {
            cerevoice_eng.SetChannelCallback(_engine, channel, callback);
        }

        public void Speak(int channel, string text, int flush)
        {
            if (cerevoice_eng.CPRCEN_engine_channel_speak(_engine, channel, text, flush) == null)
                throw new Exception($"Failed to speak on channel {channel}");
        }

        public void CancelSpeechOnChannel(int channel)
        {
            cerevoice_eng.CPRCEN_engine_channel_reset(_engine, channel);
        }

        public void Dispose()
        {
            if (_engine != null)
            {
                cerevoice_eng.CPRCEN_engine_delete(_engine);

                _engine = null;
            }
        }
    }
}
