/*
 * Drives a COM-based D-Bur synthesiser and reports progress through a SpeechChunkQueue. GetVoices
 * creates the COM object and the queue, so it must be enumerated before Speak or StopSpeaking are
 * used. It also attaches the object's Speechend and WordStart events to the queue on the UI
 * thread. Speak selects the voice by its index, starts speech and returns at once, and the queue's
 * events mark the chunk's progress and end.
 */
using SyreVan.Plugins;
using SyreVan.Services;
using SyreVan.Speech.SpeechEngines.Voices;
using SyreVan.Speech.SpeechManager;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
 
namespace SyreVan.Speech.SpeechEngines
{
    class DburSpeechEngine : IOutOfProcessSpeechEngine
    {
        private const string _engineId = "DBUR";
 
        // API object
        private Dbur.IAPI _voice;
        /// <summary>
        /// Index of the last selected voice. It starts at 0, which no listed voice uses because
        /// indices start at 1, so the first Speak always selects a voice.
        /// </summary>
        private int _selectedVoice;
 
        // Text chunk queue
        private SpeechChunkQueue _chunkQueue;
 
        #region ISpeechEngine Members
        /// <summary>
        /// Get engine identifier.
        /// </summary>
        public string Id
        {
            get { return _engineId; }
        }
 
        public int SortOrder
        {
            get { return 3; }
        }
 
        /// <summary>
        /// Get engine name.
        /// </summary>
        public string Name
        {
            get { return "D-Bur"; }
        }
 
        /// <summary>
        /// Capabilities of this engine.
        /// </summary>
        public IEnumerable<SpeechEngineCapabilities> Capabilities
        {
            get
            {
                yield return SpeechEngineCapabilities.ChangeVolume;
                yield return SpeechEngineCapabilities.WordEvents;
                yield return SpeechEngineCapabilities.ForceWordEvents;
            }
        }
 
        /// <summary>
        /// Get D-Bur voices.
        /// </summary>
        /// <param name="sensoryFolder"></param>
        /// <returns></returns>
        public IEnumerable<SpeechEngineVoice> GetVoices(string sensoryFolder)
        {
            // Runs when enumeration starts, not when GetVoices is called, and each new enumeration
            // creates a new queue and COM object.
            _chunkQueue = new SpeechChunkQueue(Name);
 
            Type type = Type.GetTypeFromCLSID(new Guid("2A995AE6-3BF0-46D0-B8C8-298BFA3F1AF7"));
            _voice = (Dbur.IAPI)Activator.CreateInstance(type);
            _voice.Initialise();
 
            // Handlers are attached through the dispatcher on the UI thread, so the object's end
            // and word events feed the queue.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(delegate
            {
                _voice.Speechend += _chunkQueue.OnEnded;
                _voice.WordStart += _chunkQueue.OnCharacterPosition;
            }, false, InvokePriority.Send);
 
            // Voice indices are 1-based, and the voice count is read again on each pass of the
            // loop.
            for (int i = 1; i <= _voice.ListNumberOfVoices(); ++i)
            {
                string voiceName = _voice.ListVoiceName(i);
 
                // Names that DburVoices does not know are logged and skipped.
                DburVoice voice = DburVoices.GetVoice(voiceName);
                if (voice == null)
                {
                    Logger.Instance.WarnFormat("Unknown {0} voice: '{1}'", Name, voiceName);
                    continue;
                }
 
                // The index is stored as a string in InternalId, and Speak parses it back with
                // int.Parse.
                yield return new SpeechEngineVoice(this, voice.LicenceCode,
                    voiceName, Name + " " + voiceName + " - " + voice.Language,
                    i.ToString(), voiceName, voice.LanguageCode, voice.Gender, voice.Age, 0, null);
            }
        }
 
        /// <summary>
        /// Speak a chunk of text.
        /// </summary>
        /// <param name="speechChunk"></param>
        /// <returns></returns>
        public Task Speak(SpeechChunk speechChunk)
        {
            // The chunk is queued before speech starts so that Speechend and WordStart events find
            // it.
            _chunkQueue.Enqueue(speechChunk);
            try
            {
                // Select the voice
                var voice = int.Parse(speechChunk.Voice.InternalId);
                // Selecting is skipped when the index matches the last one, for example two chunks
                // in a row for voice 2.
                if (voice != _selectedVoice)
                {
                    Logger.Instance.InfoFormat("Loading {0} voice '{1}'", Name, voice);
                    _voice.SelectVoice(voice);
                    _selectedVoice = voice;
                }
 
                // Start speaking
                _voice.Speak(speechChunk.Text);
                // Returns an already completed task, because the end of speech is tracked through
                // the queue's Speechend handler.
                return Task.FromResult(true);
            }
            catch
            {
                _chunkQueue.OnEnded();
                throw;
            }
        }
 
        /// <summary>
        /// Stop all current and pending speech.
        /// </summary>
        public void StopSpeaking()
        {
            // StopSpeak is called only while a chunk is waiting in the queue.
            if (_chunkQueue.Peek() != null)
            {
                _voice.StopSpeak();
            }
        }
 
        /// <summary>
        /// Set volume of given output device using API function.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public void SetWaveOutVolume(short left, short right)
        {
            _voice.SetSystemVolume(left, right);
        }
 
        #endregion
 
        #region IDisposable Members
        public void Dispose()
        {
            // Releases the COM object by setting its runtime-callable wrapper's reference count to
            // zero.
            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_voice);
            _voice = null;
        }
        #endregion
    }
}
