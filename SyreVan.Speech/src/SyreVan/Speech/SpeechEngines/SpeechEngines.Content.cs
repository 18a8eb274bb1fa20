using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyreVan.ComponentModel;
using SyreVan.Licences;
using SyreVan.Speech.SpeechEngines.MelmeDex;
using SyreVan.Speech.SpeechManager.Readers;

namespace SyreVan.Speech.SpeechEngines
{
    internal partial class SpeechEngines : DisposableBase
    {
        private string _sensoryFolder = string.Empty;
        private List<ISpeechEngine> _speechEngines;
        private List<ISpeechChunkReader> _activeReaders;
        private ILicenceSource _licenceSource;

        public event EventHandler BeforeStop;
        
        /// <summary>
        /// The list of all available speech voices
        /// </summary>
        public List<SpeechEngineVoice> SpeechEngineVoices { get; private set; }

        /// <summary>
        /// The list of speech engines, including their voices
        /// </summary>
        public List<ISpeechEngine> ActiveSpeechEngines { get; private set; }

        /// <summary>
        /// Whether debug mode is on 
        /// </summary>
        public static bool DebugMode { get; set; }

        /// <summary>
        /// Whether any readers are currently speaking
        /// </summary>
        public bool IsSpeaking => _activeReaders.Count > 0;

        /// <summary>
        /// Sets and gets the path under which to look for speech content
        /// </summary>
        public string SensoryFolder
        {
            get => _sensoryFolder;
            set
            {
                lock (ActiveSpeechEngines)
                {
                    if (_sensoryFolder != string.Empty || string.IsNullOrWhiteSpace(value))
                    {
                        Logger.Instance.WarnFormat("SensoryFolder set to '{0}' (ignored)", value);
                        return;
                    }

                    Logger.Instance.InfoFormat("SensoryFolder set to '{0}'", value);

                    if (!value.EndsWith(System.IO.Path.DirectorySeparatorChar))
                    {
                        value += System.IO.Path.DirectorySeparatorChar;
                    }

                    _sensoryFolder = value;

                    // For each speech engine returned by the factory, create an instance and pass it the folder to look in. if it returns any voices, add it to the active speech engines lists
                    Task.Factory.StartNew(() => Parallel.ForEach(
                        SpeechEngineFactory.SpeechEngineConstructors,
                        create =>
                        {
                            var foundSpeechEngine = create(_sensoryFolder);
                            if (foundSpeechEngine != null)
                            {
                                lock (_speechEngines)
                                {
                                    _speechEngines.Add(foundSpeechEngine);
                                }
                                GetVoices(foundSpeechEngine);
                            }
                        })).Wait();

                    SetLicences();

                    ActiveSpeechEngines.AddRange(SpeechEngineVoices.Select(v => v.SpeechEngine).Distinct());
                }
            }
        }

        internal void RefreshLicences()
        {
            SetLicences();
        }

        private void SetLicences()
        {
            if (_licenceSource == null)
            {
                Logger.Instance.Info("Creating licence manager...");
                _licenceSource = AddDisposable(new LicenceManager(false));
                Logger.Instance.Info("Created licence manager");
            }

            Logger.Instance.Info("Checking licences...");
            Parallel.ForEach(SpeechEngineVoices, v => v.SetLicenceState(_licenceSource));
            Logger.Instance.Info("Checked licences");
        }

        /// <summary>
        /// Ask the speech engine for a list of voices it can provide, add them to our unified list of voices
        /// </summary>
        private void GetVoices(ISpeechEngine speechEngine)
        {
            Logger.Instance.InfoFormat("Loading '{0}' voices...", speechEngine.Name);
            try
            {
                foreach (var voice in speechEngine.GetVoices(_sensoryFolder))
                {
                    Logger.Instance.InfoFormat("Adding '{0}'", voice.Name);
                    lock (SpeechEngineVoices)
                    {
                        // Insert it before the first voice in a less preferred engine (ordered by speech engine's sort orders)
                        SpeechEngineVoices.Insert(SpeechEngineVoices.Count(v => v.SpeechEngine.SortOrder <= voice.SpeechEngine.SortOrder), voice);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Re-read the list of voices from each speech engine
        /// </summary>
        internal void RefreshVoices()
        {
            lock (SpeechEngineVoices)
            {
                SpeechEngineVoices.Clear();
            }

            // Re-get the voices
            foreach (var engine in _speechEngines)
            {
                GetVoices(engine);
            }

            // Read latest licence file
            RefreshLicences();
        }

        public void Listen(ISpeechChunkReader reader)
        {
            // Listen to the reader so we can tell when it's stopped
            _activeReaders.Add(reader);
            reader.Stopped += OnReaderStopped;
        }

        /// <summary>
        /// Called when an active reader stops, remove it from the list.
        /// </summary>
        private void OnReaderStopped(object sender, EventArgs e)
        {
            var reader = (ISpeechChunkReader) sender;
            _activeReaders.Remove(reader);
            reader.Stopped -= OnReaderStopped;
        }

        /// <summary>
        /// Stop all speech currently in progress
        /// </summary>
        public void StopSpeaking()
        {
            BeforeStop?.Invoke(null, EventArgs.Empty);

            foreach (var engine in ActiveSpeechEngines)
            {
                engine.StopSpeaking();
            }

            _activeReaders.Clear();
        }
    }
}
