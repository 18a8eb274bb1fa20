/*
 * Provides a silent engine with one voice that produces no audio, and each chunk given to Speak is
 * queued and ended at once, so listeners still see it finish.
 */
using SyreVan.Speech.SpeechEngines.Voices;
using SyreVan.Speech.SpeechManager;
using System.Collections.Generic;
using System.Threading.Tasks;
 
namespace SyreVan.Speech.SpeechEngines
{
    class NoSpeechEngine : ISpeechEngine
    {
        /// <summary>
        /// The empty identifier also serves as the licence code of the single voice built in
        /// GetVoices.
        /// </summary>
        private const string _engineId = "";
 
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
            get { return 0; }
        }
 
        /// <summary>
        /// Get engine name.
        /// </summary>
        public string Name
        {
            get { return "No Speech"; }
        }
 
        /// <summary>
        /// Capabilities of this engine.
        /// </summary>
        public IEnumerable<SpeechEngineCapabilities> Capabilities
        {
            get { return new SpeechEngineCapabilities[] { }; }
        }
 
        /// <summary>
        /// Get the single silent voice.
        /// </summary>
        /// <param name="sensoryFolder"></param>
        /// <returns></returns>
        public IEnumerable<SpeechEngineVoice> GetVoices(string sensoryFolder)
        {
            // The queue is created only when GetVoices is enumerated, and Speak depends on it.
            _chunkQueue = new SpeechChunkQueue(Name);
 
            yield return new SpeechEngineVoice(this, string.Empty, Name, Name, null, null, null, VoiceGender.Unknown,
                VoiceAge.Unknown, 0, null);
        }
 
        public Task Speak(SpeechChunk speechChunk)
        {
            // Ends the chunk right after queueing it, so anything waiting on the queue completes
            // without any audio being produced.
            _chunkQueue.Enqueue(speechChunk);
            _chunkQueue.OnEnded();
 
            return Task.FromResult(true);
        }
 
        public void StopSpeaking()
        {
            // nothing
        }
        #endregion
 
        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
    }
}
