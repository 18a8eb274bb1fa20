/*
 * Stand-in for the text-to-speech engine (AcaTTS) that BabTTSNet's BabTTS class drives; the
 * vendor's native engine and voices can't be had. The voices are read from the engine folder
 * (Helpers.AcaTTSPath): files *.voice, lines key=value (name, speaker, language, iso, gender,
 * age). Opening a voice needs the engine's licence (the bundle string given to Helpers.Bundle);
 * the licence is the vendor's and can't be checked here, so Open refuses every voice as an
 * unaccepted licence, and without an open voice nothing is spoken or written. User dictionaries
 * work for real: files of lines "word<TAB>transcription<TAB>word type", held in memory while
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BriteNia.BabTTSNet
{
    /// <summary>
    /// The OnEnd and OnWord events are declared but never raised in this stub, whereas the real
    /// engine raises them while it speaks.
    /// </summary>
    public unsafe class BabTTS : IDisposable
    {
        public delegate int EndHandler();
        public delegate int WordHandler(BABTTSUNITINFO value);

        public event EndHandler OnEnd;
        public event WordHandler OnWord;

        private class Dict
        {
            public string FileName;
            public string Password;
            public bool Enabled = true;
            public bool Modified;
            public BABTTSDICTINFO Info = new BABTTSDICTINFO();
            public readonly SortedDictionary<string, KeyValuePair<string, BabTtsWordType>> Words = new SortedDictionary<string, KeyValuePair<string, BabTtsWordType>>(StringComparer.Ordinal);
        }

        private const int _maxDictionaries = 16;
        private static long _nextHandle;
        private readonly List<KeyValuePair<IntPtr, Dict>> _dictionaries = new List<KeyValuePair<IntPtr, Dict>>();
        private bool _created;
        private string _voice;

        public BabTTS()
        {
            Create();
        }

        public uint Device { get; set; }

        public ushort Speed { get; set; } = 100;

        public string[] VoiceList => ReadVoices().Select(v => v["name"]).ToArray();

        /// <summary>
        /// This only checks that the engine folder exists and clears the released flag; unlike the
        /// real call, no native engine is loaded.
        /// </summary>
        public static bool LoadAcaTTS()
        {
            if (!Directory.Exists(Helpers.AcaTTSPath))
                return false;
            Helpers.m_bReleased = false;
            return true;
        }

        public static void FreeAcaTTS()
        {
            Helpers.m_bReleased = true;
        }

        private static List<Dictionary<string, string>> ReadVoices()
        {
            if (string.IsNullOrEmpty(Helpers.AcaTTSPath) || !Directory.Exists(Helpers.AcaTTSPath))
                return new List<Dictionary<string, string>>();
            return Directory.EnumerateFiles(Helpers.AcaTTSPath, "*.voice", SearchOption.AllDirectories)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => File.ReadAllLines(f).Select(l => l.Split('=', 2)).Where(p => p.Length == 2)
                    .ToDictionary(p => p[0].Trim().ToLowerInvariant(), p => p[1].Trim()))
                .Where(v => v.ContainsKey("name"))
                .ToList();
        }

        public static BabTtsError GetVoiceInfoEx(string name, ref BABTTSINFO2 info)
        {
            var voice = ReadVoices().FirstOrDefault(v => v["name"] == name);
            if (voice == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            string Field(string key) => voice.TryGetValue(key, out var value) ? value : string.Empty;
            info = new BABTTSINFO2
            {
                Name = name,
                Speaker = Field("speaker"),
                Language = Field("language"),
                LanguageDisplay = Field("language"),
                LanguageISOCode = Field("iso"),
                Gender = Enum.TryParse<BabTtsGender>("BabTts" + Field("gender"), out var gender) ? gender : BabTtsGender.BabTtsNeutral,
                Age = Enum.TryParse<BabTtsAge>("BabTts" + Field("age"), out var age) ? age : BabTtsAge.BabTtsAdult,
                Freq = BabTtsSamplingRate.BabTts22k,
                Path = Helpers.AcaTTSPath,
            };
            return BabTtsError.Ok;
        }

        public BabTtsError Create()
        {
            _created = true;
            return BabTtsError.Ok;
        }

        public BabTtsError Open(string voice, BabTtsOpenModes mode)
        {
            if (!_created)
                return BabTtsError.E_BABTTS_NOTINITIALIZED;
            if (!VoiceList.Contains(voice))
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            // The licence can't be checked here: refused, as one the engine does not accept
            return BabTtsError.E_BABTTS_NOTVALIDLICENSE;
        }

        public BabTtsError Close()
        {
            _voice = null;
            _created = false;
            return BabTtsError.Ok;
        }

        public BabTtsError Reset()
        {
            return _voice == null ? BabTtsError.BabTtsUnknownReqId : BabTtsError.Ok;
        }

        public BabTtsError SetSettings(BabTtsParam parameter, ushort value)
        {
            return _voice == null ? BabTtsError.E_BABTTS_NOTINITIALIZED : BabTtsError.Ok;
        }

        /// <summary>
        /// No member ever sets _voice to a voice, so this always answers not initialized. Even past
        /// that check it would answer not implemented, where the real class speaks the text.
        /// </summary>
        public BabTtsError Speak(string text, BabTtsSpeakFlags flags)
        {
            return _voice == null ? BabTtsError.E_BABTTS_NOTINITIALIZED : BabTtsError.E_BABTTS_NOTIMPLEMENTED;
        }

        public BabTtsError Write(string text, string fileName, BabTtsWriteFlags flags)
        {
            return _voice == null ? BabTtsError.E_BABTTS_NOTINITIALIZED : BabTtsError.E_BABTTS_NOTIMPLEMENTED;
        }

        // User dictionaries

        private Dict Find(IntPtr handle) => _dictionaries.FirstOrDefault(d => d.Key == handle).Value;

        public int DictGetNumLoaded => _dictionaries.Count;

        /// <summary>The handles of the loaded dictionaries, in load order.</summary>
        public List<IntPtr> DictHandles => _dictionaries.Select(d => d.Key).ToList();

        public int DictGetMax => _maxDictionaries;

        public BabTtsError DictLoad(out IntPtr handle, string fileName)
        {
            handle = IntPtr.Zero;
            if (_dictionaries.Count >= _maxDictionaries)
                return BabTtsError.E_BABTTS_DICTFULL;
            var dict = new Dict { FileName = fileName };
            dict.Info.Filename = fileName;
            if (File.Exists(fileName))
            {
                try
                {
                    foreach (var line in File.ReadAllLines(fileName))
                        AddLine(dict, line, true);
                }
                catch (IOException)
                {
                    return BabTtsError.E_BABTTS_FILEOPEN;
                }
            }
            handle = new IntPtr(System.Threading.Interlocked.Increment(ref _nextHandle));
            _dictionaries.Add(new KeyValuePair<IntPtr, Dict>(handle, dict));
            return BabTtsError.Ok;
        }

        private static bool AddLine(Dict dict, string line, bool overwrite)
        {
            var parts = line.Split('\t');
            if (parts.Length < 2 || parts[0].Length == 0 || parts[1].Length == 0)
                return false;
            if (!overwrite && dict.Words.ContainsKey(parts[0]))
                return false;
            var type = parts.Length > 2 && Enum.TryParse<BabTtsWordType>(parts[2], out var t) ? t : BabTtsWordType.BabTtsWordNone;
            dict.Words[parts[0]] = new KeyValuePair<string, BabTtsWordType>(parts[1], type);
            return true;
        }

        /// <summary>The dictionary at a 1-based index.</summary>
        public BabDictionary Dictionary(uint index)
        {
            if (index < 1 || index > _dictionaries.Count)
                return null;
            return new BabDictionary(this, null, (void*)_dictionaries[(int)index - 1].Key);
        }

        public BabTtsError DictUnload(IntPtr handle)
        {
            return _dictionaries.RemoveAll(d => d.Key == handle) > 0 ? BabTtsError.Ok : BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
        }

        public BabTtsError DictUnloadAll()
        {
            _dictionaries.Clear();
            return BabTtsError.Ok;
        }

        public BabTtsError DictSave(IntPtr handle, string fileName)
        {
            var dict = Find(handle);
            if (dict == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            try
            {
                File.WriteAllLines(fileName, dict.Words.Select(w => w.Key + "\t" + w.Value.Key + "\t" + w.Value.Value));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return BabTtsError.E_BABTTS_FILEWRITE;
            }
            dict.FileName = fileName;
            dict.Modified = false;
            return BabTtsError.Ok;
        }

        public BabTtsError DictSave(IntPtr handle)
        {
            var dict = Find(handle);
            return dict == null ? BabTtsError.E_BABTTS_NOTVALIDPARAMETER : DictSave(handle, dict.FileName);
        }

        public BabTtsError DictSaveAll()
        {
            foreach (var dict in _dictionaries.ToList())
            {
                var result = DictSave(dict.Key);
                if (result != BabTtsError.Ok)
                    return result;
            }
            return BabTtsError.Ok;
        }

        public BabTtsError DictSetPassword(IntPtr handle, string oldPassword, string newPassword)
        {
            var dict = Find(handle);
            if (dict == null || (dict.Password != null && dict.Password != oldPassword))
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            dict.Password = newPassword;
            return BabTtsError.Ok;
        }

        public BabTtsError DictAddWord(IntPtr handle, string word, string transcription, BabTtsWordType wordType)
        {
            var dict = Find(handle);
            if (dict == null || string.IsNullOrEmpty(word) || string.IsNullOrEmpty(transcription))
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            dict.Words[word] = new KeyValuePair<string, BabTtsWordType>(transcription, wordType);
            dict.Modified = true;
            return BabTtsError.Ok;
        }

        public BabTtsError DictRemoveWord(IntPtr handle, string word)
        {
            var dict = Find(handle);
            if (dict == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            if (!dict.Words.Remove(word ?? string.Empty))
                return BabTtsError.E_BABTTS_WORDNOTFOUND;
            dict.Modified = true;
            return BabTtsError.Ok;
        }

        public BabTtsError DictGetWordTrans(IntPtr handle, string word, out string transcription, out BabTtsWordType wordType)
        {
            transcription = null;
            wordType = BabTtsWordType.BabTtsWordNone;
            var dict = Find(handle);
            if (dict == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            if (!dict.Words.TryGetValue(word ?? string.Empty, out var entry))
                return BabTtsError.E_BABTTS_WORDNOTFOUND;
            transcription = entry.Key;
            wordType = entry.Value;
            return BabTtsError.Ok;
        }

        // The Ex forms take the same words in the engine's extended transcription; here they are one.
        public BabTtsError DictAddWordEx(IntPtr handle, string word, string transcription, BabTtsWordType wordType) => DictAddWord(handle, word, transcription, wordType);

        public BabTtsError DictRemoveWordEx(IntPtr handle, string word) => DictRemoveWord(handle, word);

        public BabTtsError DictGetWordTransEx(IntPtr handle, string word, out string transcription, out BabTtsWordType wordType) => DictGetWordTrans(handle, word, out transcription, out wordType);

        public BabTtsError DictImport(IntPtr handle, string buffer, BabTtsImportFlags flags, BabDictionary dictionary)
        {
            var dict = Find(handle);
            if (dict == null || buffer == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            foreach (var line in buffer.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0))
                dict.Modified |= AddLine(dict, line, (flags & BabTtsImportFlags.BabTtsImportOverwrite) != 0);
            return BabTtsError.Ok;
        }

        public BabTtsError DictExport(IntPtr handle, string fileName, BabTtsExportFlags flags)
        {
            var dict = Find(handle);
            if (dict == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            var modified = dict.Modified;
            var savedName = dict.FileName;
            var result = DictSave(handle, fileName);
            dict.FileName = savedName;
            dict.Modified = modified;
            return result;
        }

        public int DictGetNumEntries(IntPtr handle) => Find(handle)?.Words.Count ?? -1;

        public int DictIsModified(IntPtr handle) => Find(handle)?.Modified == true ? 1 : 0;

        public BabTtsError DictEnable(IntPtr handle) => SetEnabled(handle, true);

        public BabTtsError DictDisable(IntPtr handle) => SetEnabled(handle, false);

        private BabTtsError SetEnabled(IntPtr handle, bool enabled)
        {
            var dict = Find(handle);
            if (dict == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            dict.Enabled = enabled;
            return BabTtsError.Ok;
        }

        /// <summary>The word at a 0-based index, in the dictionary's order.</summary>
        public BabTtsError DictGetEntry(IntPtr handle, uint index, out string word)
        {
            word = null;
            var dict = Find(handle);
            if (dict == null || index >= dict.Words.Count)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            word = dict.Words.Keys.ElementAt((int)index);
            return BabTtsError.Ok;
        }

        public BabTtsError DictGetEntryEx(IntPtr handle, uint index, out string word) => DictGetEntry(handle, index, out word);

        public BabTtsError DictGetInfo(IntPtr handle, BABTTSDICTINFO info)
        {
            var dict = Find(handle);
            if (dict == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            info.Filename = dict.FileName;
            info.Language = dict.Info.Language;
            info.Description = dict.Info.Description;
            info.Diconame = dict.Info.Diconame;
            info.Version = dict.Info.Version;
            info.dwNumEntries = (uint)dict.Words.Count;
            info.dwProperties = (dict.Enabled ? BabTtsDictProperties.BabTtsDictEnabled : 0) | (dict.Modified ? BabTtsDictProperties.BabTtsDictModified : 0);
            return BabTtsError.Ok;
        }

        public BabTtsError DictSetInfo(IntPtr handle, BABTTSDICTINFO info)
        {
            var dict = Find(handle);
            if (dict == null || info == null)
                return BabTtsError.E_BABTTS_NOTVALIDPARAMETER;
            dict.Info.Language = info.Language;
            dict.Info.Description = info.Description;
            dict.Info.Diconame = info.Diconame;
            dict.Info.Version = info.Version;
            dict.Modified = true;
            return BabTtsError.Ok;
        }

        public void Dispose()
        {
            Close();
            _dictionaries.Clear();
        }
    }
}
