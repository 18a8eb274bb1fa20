using System;
using System.Collections.Generic;
using SyreVan.Licences;
using SyreVan.Speech.SpeechManager.Readers;

namespace SyreVan.Speech.SpeechEngines
{
    /// <summary>
    /// A facade object for interacting with a list of speech engines
    /// </summary>
    internal partial class SpeechEngines : SyreVan.ComponentModel.DisposableBase
    {
        /// <summary>
        /// Creates a new voices object.
        /// </summary>
        /// <param name="licenceSource">The licence source to read for licence state information</param>
        public SpeechEngines(ILicenceSource licenceSource)
        {
            SpeechEngineVoices = new List<SpeechEngineVoice>();
            ActiveSpeechEngines = new List<ISpeechEngine>();
            _speechEngines = new List<ISpeechEngine>();
            _activeReaders = new List<ISpeechChunkReader>();
            _licenceSource = licenceSource;
        }
        
        /// <summary>
        /// Dispose each ISpeechEngine object 
        /// </summary>
        public void DisposeEngines()
        {
            lock (ActiveSpeechEngines)
            {
                foreach (var engine in _speechEngines)
                {
                    Logger.Instance.InfoFormat("Unloading '{0}' voices...", engine.Name);
                    try
                    {
                        engine.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Error(ex.ToString());
                    }
                }
                _speechEngines.Clear();

                Logger.Instance.Info("Unloaded.");
            }
        }
    }
}
