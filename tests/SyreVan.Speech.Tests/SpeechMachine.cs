/*
 * Gives each speech test a throwaway machine. A fresh temp folder becomes the current directory
 * and, through XDG_CONFIG_HOME, the config folder, and the Add methods write voice files where the
 * engine looks for them. Utterance collects what the engine raises for one speech, so a test can
 * wait for the end and then read the events and word positions. Dispose puts the directory and the
 * variable back; because both are process-wide, the assembly turns off test parallelism.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.App;
using SyreVan.Services;
using SyreVan.Speech.SpeechManager;
using SyreVan.SpeechLib;
using SyreVan.Threading;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyreVan.Speech.Tests
{
    /// <summary>
    /// A machine for the speech engine: a working folder holding the program folder (SyreVan/,
    /// where the engine looks for speech content when Program Files has no path) and the user's
    /// application data, with the voices a test installs.
    /// </summary>
    public sealed class SpeechMachine : IDisposable
    {
        /// <summary>
        /// The current directory and config variable as they were at construction, so that Dispose
        /// can restore them.
        /// </summary>
        private readonly string _previousDirectory = Environment.CurrentDirectory;
        private readonly string _previousConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// One dispatcher shared by every machine, registered with the global service container
        /// each time a machine is constructed.
        /// </summary>
        private static readonly HeadlessDispatcher _dispatcher = new HeadlessDispatcher();

        public SpeechMachine()
        {
            // The GUID in the folder name keeps each machine's folder apart from any others in the
            // temp path.
            Root = Path.Combine(Path.GetTempPath(), "speech-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            Environment.CurrentDirectory = Root;
            // Redirecting the config home also puts the MelmeDex voices folder under this root.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            ServiceContainer.GlobalInstance.AddService<IDispatcher>(_dispatcher);
        }

        public string Root { get; }

        public string Speech => Path.Combine(Root, "SyreVan", "Common", "Speech");

        public string MelmeDexVoices => Path.Combine(Root, "config", "Lorladex", "Grid 3", "Voices", "MelmeDex");

        public void AddNuanceVoice(string name, string tlw, string language, string type, string locale)
        {
            // Nuance voices are grouped by the three-letter code, giving
            // Nuance3.0/ENG/Serena.voice for Serena.
            var folder = Path.Combine(Speech, "Nuance3.0", tlw);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".voice"), $"name={name}\nlanguage={language}\ntlw={tlw}\ntype={type}\nage=Adult\nlocale={locale}\n");
        }

        public void AddCereVoice(string name, string language, string country, string sex)
        {
            var folder = Path.Combine(Speech, "CereVoice5.0", "voices");
            Directory.CreateDirectory(folder);
            // The file name is lower-cased, heather.voice for Heather, while the VOICE_NAME line
            // keeps the name's case.
            File.WriteAllText(Path.Combine(folder, name.ToLowerInvariant() + ".voice"), $"VOICE_NAME={name}\nLANGUAGE_CODE_ISO={language}\nCOUNTRY_CODE_ISO={country}\nSEX={sex}\n");
        }

        public void AddWelderiaVoice(string name, string iso, string gender, string age)
        {
            var folder = Path.Combine(Speech, "Welderia9");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".voice"), $"name={name}\nlanguage=British English\niso={iso}\ngender={gender}\nage={age}\n");
        }

        /// <summary>A downloaded MelmeDex voice: its catalogue entry and its model.</summary>
        public void AddMelmeDexVoice(string id, int version, string name, string model)
        {
            Directory.CreateDirectory(MelmeDexVoices);
            // The catalogue entry and the model share a base name of id and version,
            // SUVoice_en_GB_harry_v2.info and .model for Harry. The entry's locale, gender and age
            // are the same for every voice added here.
            File.WriteAllText(Path.Combine(MelmeDexVoices, $"{id}_v{version}.info"),
                $"{{\"Id\":\"{id}\",\"Version\":{version},\"Name\":\"{name}\",\"Description\":\"British English\",\"Locale\":\"en-GB\",\"Gender\":\"Male\",\"Age\":\"Adult\"}}");
            File.WriteAllText(Path.Combine(MelmeDexVoices, $"{id}_v{version}.model"), model);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previousDirectory;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _previousConfig);
            // A folder that cannot be deleted is left behind instead of failing the test.
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>What one utterance raised, in order.</summary>
    public sealed class Utterance
    {
        /// <summary>
        /// Set by the stopped event and never reset, so one Utterance covers one speech.
        /// </summary>
        private readonly ManualResetEventSlim _stopped = new ManualResetEventSlim();

        public Utterance(SpeechEngine engine)
        {
            // The handlers lock Events, so the two lists change together even when events arrive
            // on another thread.
            engine.SpeechStarted += (s, e) => { lock (Events) Events.Add("started"); };
            engine.WordPosition += (s, e) => { lock (Events) { Events.Add("word"); Words.Add(e.CharacterPosition); } };
            engine.SpeechStopped += (s, e) => { lock (Events) Events.Add("stopped"); _stopped.Set(); };
        }

        public List<string> Events { get; } = new List<string>();

        public List<int> Words { get; } = new List<int>();

        /// <summary>
        /// Returns false if no stop comes within the given seconds, 20 by default.
        /// </summary>
        public bool WaitStopped(int seconds = 20) => _stopped.Wait(TimeSpan.FromSeconds(seconds));
    }
}
