// The interface variant of the wrapper shares the info classes, enums and Helpers of BabTTSNet.
global using BriteNia.BabTTSNet;

using System;
using System.Collections;

namespace BriteNia.BabTTS4Net
{
    /// <summary>What an import does about a line it can't take as it is.</summary>
    public enum BabTtsDictProcActions
    {
        /// <summary>
        /// Continue is 0, so default(BabTtsDictProcActions) is Continue.
        /// </summary>
        BabTtsDictProcContinue = 0,
        BabTtsDictProcSkip = 1,
        BabTtsDictProcAbort = 2,
    }

    /// <summary>
    /// Each handler returns an int to its caller; the ones that take data get it as one
    /// BABTTSPHONEINFO, ulong or BABTTSUNITINFO value.
    /// </summary>
    public delegate int SpeakHandler();
    public delegate int EndHandler();
    public delegate int PauseHandler();
    public delegate int ResumeHandler();
    public delegate int TextEndHandler();
    public delegate int PhoneHandler(BABTTSPHONEINFO value);
    public delegate int UserMrkHandler(ulong value);
    public delegate int WordHandler(BABTTSUNITINFO value);
    public delegate int SentenceHandler(BABTTSUNITINFO value);
    public delegate int TextBeginHandler(BABTTSUNITINFO value);
    /// <summary>
    /// Import handlers get the dictionary, a line number and one more value, and their
    /// BabTtsDictProcActions result is what the import does next.
    /// </summary>
    public delegate BabTtsDictProcActions DictImportEmptyWordHandler(IBabDictionary dictionary, uint line, string text);
    public delegate BabTtsDictProcActions DictImportEmptyNatureHandler(IBabDictionary dictionary, uint line, string text);
    public delegate BabTtsDictProcActions DictImportEmptyTranscriptionHandler(IBabDictionary dictionary, uint line, string text);
    public delegate BabTtsDictProcActions DictImportBadLineFormatHandler(IBabDictionary dictionary, uint line, string text);
    public delegate BabTtsDictProcActions DictImportInvalidNatureHandler(IBabDictionary dictionary, uint line, uint nature);
    public delegate BabTtsDictProcActions DictImportDuplicateWordHandler(IBabDictionary dictionary, uint line, uint firstLine);
    public delegate BabTtsDictProcActions DictImportOverWriteWordHandler(IBabDictionary dictionary, uint line, uint firstLine);
    public delegate BabTtsDictProcActions DictImportInvalidPhonemeHandler(IBabDictionary dictionary, uint line, string phoneme);
    public delegate BabTtsDictProcActions DictImportInvalidNatureNameHandler(IBabDictionary dictionary, uint line, string nature);
    public delegate BabTtsDictProcActions DictImportProgressHandler(IBabDictionary dictionary, uint line, uint lines);
    /// <summary>
    /// Unlike the other import handlers, this one gets the word and an OverwriteInfo instead of a
    /// line number.
    /// </summary>
    public delegate BabTtsDictProcActions DictImportOverWriteWordInfoHandler(IBabDictionary dictionary, string word, OverwriteInfo info);
    /// <summary>
    /// Both internal callbacks take the instance as a raw IntPtr and a message number; the import
    /// one adds the line and its text as a pointer, not as a managed string.
    /// </summary>
    internal delegate int delCallback(IntPtr instance, uint message, ulong parameter);
    internal delegate int delImportCallback(IntPtr instance, uint message, uint line, IntPtr text);

    /// <summary>
    /// Disposable, so whoever holds one should dispose it; Unload reports its outcome as a
    /// BabTtsError code.
    /// </summary>
    public interface IBabDictionary : IDisposable
    {
        int NumEntries { get; }
        IBabDictionaryEntries Entries { get; }
        BabTtsError Unload();
    }

    public interface IBabDictionaryEntries : IEnumerable
    {
        int Count { get; }
        string this[int idx] { get; }
    }

    /// <summary>
    /// Indexed by int, while IDictionaryProp is indexed by uint, and CBabTTSNet's uint indexer
    /// counts from 1.
    /// </summary>
    public interface IBabDictionaries : IEnumerable
    {
        int Count { get; }
        IBabDictionary this[int idx] { get; }
        IBabDictionary Load(string filename);
    }

    /// <summary>
    /// CBabTTSNet implements this indexer and returns null when the engine has no dictionary at the
    /// given number.
    /// </summary>
    public interface IDictionaryProp
    {
        IBabDictionary this[uint index] { get; }
    }

    /// <summary>
    /// This interface and IPausesProp declare no members; CBabTTSNet implements both.
    /// </summary>
    public interface IFilterValueProp
    {
    }

    public interface IPausesProp
    {
    }

    /// <summary>
    /// CBabPhonemes implements this with a Count of 0 and an empty enumeration.
    /// </summary>
    public interface IBabPhonemes : IEnumerable
    {
        int Count { get; }
    }

    /// <summary>
    /// Enumerable and disposable; VoiceList is a plain array, and Dictionaries gives a collection
    /// that can also Load a file by name.
    /// </summary>
    public interface IBabTTSNet : IEnumerable, IDisposable
    {
        string[] VoiceList { get; }
        IBabDictionaries Dictionaries { get; }
    }
}
