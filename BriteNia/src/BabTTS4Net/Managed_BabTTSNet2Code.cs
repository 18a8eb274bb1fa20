/*
 * Wraps a native text-to-speech engine for .NET code. CBabTTSNet stands for one engine instance
 * and exposes its dictionaries, phonemes, settings and events. CBabDictionary keeps one native
 * dictionary handle in a small unmanaged memory block and passes it to CBabTTSNet's Dict* methods
 * for most of its operations. CBabDictionaries lists the loaded dictionaries with 1-based indexes,
 * and CBabDictionaryEntries lists the entries of one dictionary with 0-based indexes. Both
 * collection classes are created anew on each property access and read their counts live from the
 * engine. The dictionary members work only while the handle block exists, that is, before Dispose.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BriteNia.BabTTS4Net
{
	internal partial class CBabDictionary : IBabDictionary, IDisposable
	{
		/// <summary>
		/// Points to an 8-byte unmanaged block that holds the native dictionary handle. Each call
		/// reads it as a long and passes it to the engine as a ulong. Dispose frees the block and
		/// sets this field to null.
		/// </summary>
		private unsafe TTSWrap* m_dicohandle;

		/// <summary>
		/// The managed engine wrapper that performs every dictionary operation. It also raises the
		/// import events while Import runs, because this instance is passed to DictImport.
		/// </summary>
		private CBabTTSNet m_babtts;

		/// <summary>
		/// Raw engine pointer received at construction. It is stored here but not read in this
		/// class's code shown.
		/// </summary>
		private unsafe void* m_tts;

		/// <summary>
		/// Holds only the result of the last Enabled assignment. The other methods return their
		/// error codes directly and leave this field unchanged.
		/// </summary>
		private BabTtsError m_lasterror;

		/// <summary>
		/// Frees the handle block but leaves the field pointing at it, so no member may use the
		/// handle after this runs.
		/// </summary>
		private unsafe void ReleaseHandle()
		{
			Marshal.FreeHGlobal(new IntPtr(m_dicohandle));
			// Keeps this instance reachable until the native work is finished. The same call
			// follows every handle-based operation below.
			GC.KeepAlive(this);
		}

		public virtual unsafe BabTtsError Unload()
		{
			// Unloads this dictionary in the engine. The wrapper and its handle block stay
			// allocated until Dispose.
			BabTtsError result = m_babtts.DictUnload((ulong)(*(long*)m_dicohandle));
			GC.KeepAlive(this);
			return result;
		}

		public virtual unsafe BabTtsError Import(string buffer, BabTtsImportFlags flags)
		{
			// Passes this wrapper along with the handle so the engine's import callbacks can
			// identify which dictionary is being imported.
			BabTtsError result = m_babtts.DictImport((ulong)(*(long*)m_dicohandle), buffer, flags, this);
			GC.KeepAlive(this);
			return result;
		}

		public virtual unsafe BabTtsError Export(string filename, BabTtsExportFlags flags)
		{
			BabTtsError result = m_babtts.DictExport((ulong)(*(long*)m_dicohandle), filename, flags);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Queried live on each read. CBabDictionaryEntries.Count relies on this to follow imports
		/// and unloads.
		/// </summary>
		public virtual unsafe int NumEntries
		{
			get
			{
				int result = m_babtts.DictGetNumEntries((ulong)(*(long*)m_dicohandle));
				GC.KeepAlive(this);
				return result;
			}
		}

		public virtual BabTtsError LastError => m_lasterror;

		public virtual unsafe int IsModified
		{
			get
			{
				int result = m_babtts.DictIsModified((ulong)(*(long*)m_dicohandle));
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// Write-only. Setting true calls DictEnable and setting false calls DictDisable. The
		/// outcome can be read afterwards only through LastError.
		/// </summary>
		public virtual unsafe bool Enabled
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (value)
				{
					m_lasterror = m_babtts.DictEnable((ulong)(*(long*)m_dicohandle));
				}
				else
				{
					m_lasterror = m_babtts.DictDisable((ulong)(*(long*)m_dicohandle));
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The getter returns a copy that GetInfo filled from a zeroed struct. Changing that copy
		/// has no effect until it is assigned back through the setter.
		/// </summary>
		public virtual BABTTSDICTINFO Info
		{
			get
			{
				BABTTSDICTINFO info = default(BABTTSDICTINFO);
				GetInfo(ref info);
				return info;
			}
			set
			{
				SetInfo(value);
			}
		}

		/// <summary>
		/// Each read builds a new entries view. Enumerating it queries entries one index at a time.
		/// </summary>
		public virtual IBabDictionaryEntries Entries => new CBabDictionaryEntries(this);

		/// <summary>
		/// The native dictionary handle arrives as a pointer value. It is copied into its own
		/// 8-byte block so the handle has an unmanaged home of fixed size.
		/// </summary>
		internal unsafe CBabDictionary(CBabTTSNet pBabTTS, void* pbabtts, void* dicohandle)
		{
			m_tts = pbabtts;
			m_babtts = pBabTTS;
			// The block is zeroed first and only then filled with the handle value, so it never
			// holds uninitialized memory while it is being set up.
			TTSWrap* ptr = (TTSWrap*)Marshal.AllocHGlobal(8).ToPointer();
			*(long*)ptr = 0L;
			m_dicohandle = ptr;
			*(long*)ptr = (long)dicohandle;
			m_lasterror = default(BabTtsError);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Frees the handle block only when disposing is true and the block still exists. The null
		/// check makes a second Dispose do nothing.
		/// </summary>
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing && m_dicohandle != null)
			{
				Marshal.FreeHGlobal(new IntPtr(m_dicohandle));
				m_dicohandle = null;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Standard dispose path. It frees the block and then tells the garbage collector that no
		/// finalization is needed.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
namespace BriteNia.BabTTS4Net
{
	/// <summary>
	/// A 0-based, read-only view of one dictionary's entries. Count and each entry are fetched from
	/// the engine on every access.
	/// </summary>
	internal class CBabDictionaryEntries : IBabDictionaryEntries
	{
		private class MyEnumerator : IEnumerator
		{
			/// <summary>
			/// Starts at -1, meaning "before the first entry", so the first MoveNext lands on index
			/// 0.
			/// </summary>
			private int nIndex;

			private CBabDictionaryEntries collection;

			public MyEnumerator(CBabDictionaryEntries coll)
			{
				collection = coll;
				nIndex = -1;
			}

			public virtual void Reset()
			{
				nIndex = -1;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				// Count is read again on every step. With 3 entries, MoveNext returns true for
				// indexes 0, 1 and 2, then false at index 3.
				nIndex++;
				return nIndex < collection.Count;
			}

			public virtual object Current
			{
				get
				{
					// Current throws if read before the first MoveNext or after MoveNext has
					// returned false.
					if (nIndex >= 0)
					{
						if (nIndex < collection.Count)
						{
							return collection[nIndex];
						}
					}
					throw new InvalidOperationException();
				}
			}
		}

		/// <summary>
		/// Snapshot of the entry count taken at construction. Count does not use it and reads the
		/// live number instead.
		/// </summary>
		private uint nItems;

		private CBabDictionary m_dico;

		public virtual IEnumerator GetEnumerator()
		{
			return new MyEnumerator(this);
		}

		/// <summary>
		/// Delegates to NumEntries, so the count can change between reads if the dictionary is
		/// modified.
		/// </summary>
		public virtual int Count => m_dico.NumEntries;

		public virtual string this[int idx]
		{
			get
			{
				// The extended lookup is tried first. Only "not valid parameter" or "not
				// implemented" triggers the fallback to GetEntry. Any other error returns whatever
				// string GetEntryEx produced.
				BabTtsError babTtsError = m_dico.GetEntryEx((uint)idx, out string resultString);
				if (BabTtsError.E_BABTTS_NOTVALIDPARAMETER == babTtsError || BabTtsError.E_BABTTS_NOTIMPLEMENTED == babTtsError)
				{
					m_dico.GetEntry((uint)idx, out resultString);
				}
				return resultString;
			}
		}

		/// <summary>
		/// Keeps the dictionary wrapper so that every later read reaches the same native handle.
		/// </summary>
		internal CBabDictionaryEntries(CBabDictionary dico)
		{
			m_dico = dico;
			nItems = (uint)dico.NumEntries;
		}
	}
}
namespace BriteNia.BabTTS4Net
{
	/// <summary>
	/// A 1-based view of the dictionaries loaded in one engine. Count, Max and the indexer all
	/// query the engine on each access.
	/// </summary>
	internal class CBabDictionaries : IBabDictionaries
	{
		private class MyEnumerator : IEnumerator
		{
			/// <summary>
			/// Indexing here is 1-based, unlike CBabDictionaryEntries. A value of 0 means "before
			/// the first dictionary".
			/// </summary>
			private int nIndex;

			private IBabDictionaries collection;

			public MyEnumerator(IBabDictionaries coll)
			{
				collection = coll;
				// Starts at 0 so that the first MoveNext moves to index 1.
				nIndex = 0;
			}

			public virtual void Reset()
			{
				nIndex = 0;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				nIndex++;
				// With 2 dictionaries loaded, MoveNext returns true for indexes 1 and 2, then
				// false at 3. The bound is inclusive because indexes start at 1.
				return nIndex <= collection.Count;
			}

			public virtual object Current
			{
				get
				{
					// Valid positions run from 1 up to Count inclusive. Any other position throws.
					if (nIndex >= 1)
					{
						if (nIndex <= collection.Count)
						{
							return collection[nIndex];
						}
					}
					throw new InvalidOperationException();
				}
			}
		}

		/// <summary>
		/// Refreshed on construction, Load and UnloadAll. Count ignores it and reads NumLoaded
		/// live.
		/// </summary>
		private int nItems;

		private CBabTTSNet m_tts;

		public virtual int Count => NumLoaded;

		public virtual int NumLoaded => m_tts.DictGetNumLoaded;

		public virtual int Max => m_tts.DictGetMax;

		/// <summary>
		/// Casts to uint before the lookup, so a negative index wraps to a very large unsigned
		/// value.
		/// </summary>
		public virtual IBabDictionary this[int idx] => m_tts.Dictionary[(uint)idx];

		public virtual IEnumerator GetEnumerator()
		{
			return new MyEnumerator(this);
		}

		[Description("Load a new dictionary")]
		public virtual IBabDictionary Load(string filename)
		{
			// The handle output by DictLoad is not used. The new dictionary is looked up by its
			// position instead.
			ulong dictHandle = default(ulong);
			// Success means the returned error equals default(BabTtsError). Any other value makes
			// Load return null.
			if (m_tts.DictLoad(out dictHandle, filename) == default(BabTtsError))
			{
				// Takes the new loaded count as the index of the dictionary just added. Example:
				// with 2 already loaded, a successful load gives a count of 3, and index 3 is
				// returned.
				int numLoaded = nItems = m_tts.DictGetNumLoaded;
				return m_tts.Dictionary[(uint)numLoaded];
			}
			return null;
		}

		[Description("Save all dictionaries")]
		public virtual BabTtsError SaveAll()
		{
			return m_tts.DictSaveAll();
		}

		[Description("Unloads all dictionaries")]
		public virtual BabTtsError UnloadAll()
		{
			// The loaded count is refreshed even if the unload fails, so it reflects whatever the
			// engine still holds.
			BabTtsError result = m_tts.DictUnloadAll();
			nItems = m_tts.DictGetNumLoaded;
			return result;
		}

		internal CBabDictionaries(CBabTTSNet tts)
		{
			m_tts = tts;
			nItems = tts.DictGetNumLoaded;
		}
	}
}
namespace BriteNia.BabTTS4Net
{
	internal partial class CBabTTSNet : IBabTTSNet
	{
		/// <summary>
		/// Each event below has its own private delegate field. The add and remove accessors are
		/// Synchronized, so subscription changes on one instance are serialized on its lock.
		/// </summary>
		private SpeakHandler m_onSpeak;

		private EndHandler m_onEnd;

		private PauseHandler m_onPause;

		private ResumeHandler m_onResume;

		private TextEndHandler m_onTextEnd;

		private PhoneHandler m_onPhone;

		private UserMrkHandler m_onUserMrk;

		private WordHandler m_onWord;

		private SentenceHandler m_onSentence;

		private TextBeginHandler m_onTextBegin;

		private DictImportEmptyWordHandler m_onDictImportEmptyWord;

		private DictImportEmptyNatureHandler m_onDictImportEmptyNature;

		private DictImportEmptyTranscriptionHandler m_onDictImportEmptyTranscription;

		private DictImportBadLineFormatHandler m_onDictImportBadLineFormat;

		private DictImportInvalidNatureHandler m_onDictImportInvalidNature;

		private DictImportDuplicateWordHandler m_onDictImportDuplicateWord;

		private DictImportOverWriteWordHandler m_onDictImportOverWriteWord;

		private DictImportInvalidPhonemeHandler m_onDictImportInvalidPhoneme;

		private DictImportInvalidNatureNameHandler m_onDictImportInvalidNatureName;

		private DictImportProgressHandler m_onDictImportProgress;

		private DictImportOverWriteWordInfoHandler m_onDictImportOverWriteWordInfo;

		/// <summary>
		/// Static, so every engine instance shares one voice array. VoiceList returns this same
		/// array reference, not a copy.
		/// </summary>
		internal static string[] m_voices;

		private BabTtsError m_lasterror;

		private unsafe TTSWrap* m_tts;

		private delCallback m_cb_del;

		private delImportCallback m_cb_del_import;

		private bool m_bUseDictEx;

		private static object g_initializer = new object();

		/// <summary>
		/// Triggers Helpers.Load.
		/// </summary>
		public static void LoadAcaTTS()
		{
			Helpers.Load();
		}

		public static void ReleaseAcaTTS()
		{
			// Calling this again after release does nothing. After a release, the explicit-loading
			// flag is cleared.
			if (!Helpers.m_bReleased)
			{
				Helpers.Release();
				Helpers.m_bExplicitLoading = false;
			}
		}

		private void OldReleaseResources()
		{
			ReleaseResources();
		}

		/// <summary>
		/// Fills a fresh info struct from the instance and returns its code-page field converted to
		/// int.
		/// </summary>
		public virtual int GetCodePage()
		{
			BABTTSINFO info = new BABTTSINFO();
			GetInstanceInfo(out info);
			return (int)info.dwCodePage;
		}

		public virtual BabTtsError LastError => m_lasterror;

		public virtual string DictDefList
		{
			get
			{
				// Starts as null and is filled by DictGetDefList. The error code goes to
				// m_lasterror instead of being returned.
				string ids = null;
				m_lasterror = DictGetDefList(ref ids);
				return ids;
			}
			set
			{
				m_lasterror = DictSetDefList(value);
			}
		}

		public virtual BABTTSINFO InstanceInfo
		{
			get
			{
				BABTTSINFO info = new BABTTSINFO();
				GetInstanceInfo(out info);
				return info;
			}
		}

		/// <summary>
		/// Each access creates a new collection. Its counts are read from the engine, so separate
		/// instances give the same values.
		/// </summary>
		public virtual IBabDictionaries Dictionaries => new CBabDictionaries(this);

		public virtual IBabPhonemes Phonemes => new CBabPhonemes(this);

		public virtual string[] VoiceList => m_voices;

		/// <summary>
		/// These three properties return this instance itself, seen through narrower interfaces. No
		/// new objects are allocated.
		/// </summary>
		public virtual IDictionaryProp Dictionary => this;

		public virtual IFilterValueProp FilterValue => this;

		public virtual IPausesProp Pauses => this;

		public virtual bool UseDictExFunctions
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bUseDictEx;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bUseDictEx = value;
			}
		}

		public virtual IEnumerator GetEnumerator()
		{
			return new MyFilterEnumerator(this);
		}

		public virtual event SpeakHandler OnSpeak
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				// Delegate.Combine builds a new multicast delegate. Adding the same handler twice
				// makes it run twice.
				m_onSpeak = (SpeakHandler)System.Delegate.Combine(m_onSpeak, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onSpeak = (SpeakHandler)System.Delegate.Remove(m_onSpeak, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnSpeak()
		{
			// Returns 0 when nobody is subscribed. With several subscribers, the return value of
			// the last one invoked is used.
			return m_onSpeak?.Invoke() ?? 0;
		}

		public virtual event EndHandler OnEnd
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onEnd = (EndHandler)System.Delegate.Combine(m_onEnd, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onEnd = (EndHandler)System.Delegate.Remove(m_onEnd, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnEnd()
		{
			return m_onEnd?.Invoke() ?? 0;
		}

		public virtual event PauseHandler OnPause
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onPause = (PauseHandler)System.Delegate.Combine(m_onPause, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onPause = (PauseHandler)System.Delegate.Remove(m_onPause, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnPause()
		{
			return m_onPause?.Invoke() ?? 0;
		}

		public virtual event ResumeHandler OnResume
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onResume = (ResumeHandler)System.Delegate.Combine(m_onResume, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onResume = (ResumeHandler)System.Delegate.Remove(m_onResume, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnResume()
		{
			return m_onResume?.Invoke() ?? 0;
		}

		public virtual event TextEndHandler OnTextEnd
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onTextEnd = (TextEndHandler)System.Delegate.Combine(m_onTextEnd, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onTextEnd = (TextEndHandler)System.Delegate.Remove(m_onTextEnd, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnTextEnd()
		{
			return m_onTextEnd?.Invoke() ?? 0;
		}

		public virtual event PhoneHandler OnPhone
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onPhone = (PhoneHandler)System.Delegate.Combine(m_onPhone, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onPhone = (PhoneHandler)System.Delegate.Remove(m_onPhone, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnPhone(BABTTSPHONEINFO value)
		{
			return m_onPhone?.Invoke(value) ?? 0;
		}

		public virtual event UserMrkHandler OnUserMrk
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onUserMrk = (UserMrkHandler)System.Delegate.Combine(m_onUserMrk, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onUserMrk = (UserMrkHandler)System.Delegate.Remove(m_onUserMrk, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnUserMrk(ulong value)
		{
			return m_onUserMrk?.Invoke(value) ?? 0;
		}

		public virtual event WordHandler OnWord
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onWord = (WordHandler)System.Delegate.Combine(m_onWord, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onWord = (WordHandler)System.Delegate.Remove(m_onWord, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnWord(BABTTSUNITINFO value)
		{
			return m_onWord?.Invoke(value) ?? 0;
		}

		public virtual event SentenceHandler OnSentence
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onSentence = (SentenceHandler)System.Delegate.Combine(m_onSentence, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onSentence = (SentenceHandler)System.Delegate.Remove(m_onSentence, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnSentence(BABTTSUNITINFO value)
		{
			return m_onSentence?.Invoke(value) ?? 0;
		}

		public virtual event TextBeginHandler OnTextBegin
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onTextBegin = (TextBeginHandler)System.Delegate.Combine(m_onTextBegin, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onTextBegin = (TextBeginHandler)System.Delegate.Remove(m_onTextBegin, value);
			}
		}

		[SpecialName]
		protected virtual int raise_OnTextBegin(BABTTSUNITINFO value)
		{
			return m_onTextBegin?.Invoke(value) ?? 0;
		}

		public virtual event DictImportEmptyWordHandler OnDictImportEmptyWord
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportEmptyWord = (DictImportEmptyWordHandler)System.Delegate.Combine(m_onDictImportEmptyWord, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportEmptyWord = (DictImportEmptyWordHandler)System.Delegate.Remove(m_onDictImportEmptyWord, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportEmptyWord(IBabDictionary dictionary, uint line, string text)
		{
			// Each import raiser returns default(BabTtsDictProcActions) when there is no
			// subscriber, so unhandled import problems get the enum's zero action.
			return m_onDictImportEmptyWord?.Invoke(dictionary, line, text) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportEmptyNatureHandler OnDictImportEmptyNature
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportEmptyNature = (DictImportEmptyNatureHandler)System.Delegate.Combine(m_onDictImportEmptyNature, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportEmptyNature = (DictImportEmptyNatureHandler)System.Delegate.Remove(m_onDictImportEmptyNature, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportEmptyNature(IBabDictionary dictionary, uint line, string text)
		{
			return m_onDictImportEmptyNature?.Invoke(dictionary, line, text) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportEmptyTranscriptionHandler OnDictImportEmptyTranscription
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportEmptyTranscription = (DictImportEmptyTranscriptionHandler)System.Delegate.Combine(m_onDictImportEmptyTranscription, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportEmptyTranscription = (DictImportEmptyTranscriptionHandler)System.Delegate.Remove(m_onDictImportEmptyTranscription, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportEmptyTranscription(IBabDictionary dictionary, uint line, string text)
		{
			return m_onDictImportEmptyTranscription?.Invoke(dictionary, line, text) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportBadLineFormatHandler OnDictImportBadLineFormat
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportBadLineFormat = (DictImportBadLineFormatHandler)System.Delegate.Combine(m_onDictImportBadLineFormat, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportBadLineFormat = (DictImportBadLineFormatHandler)System.Delegate.Remove(m_onDictImportBadLineFormat, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportBadLineFormat(IBabDictionary dictionary, uint line, string text)
		{
			return m_onDictImportBadLineFormat?.Invoke(dictionary, line, text) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportInvalidNatureHandler OnDictImportInvalidNature
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportInvalidNature = (DictImportInvalidNatureHandler)System.Delegate.Combine(m_onDictImportInvalidNature, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportInvalidNature = (DictImportInvalidNatureHandler)System.Delegate.Remove(m_onDictImportInvalidNature, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportInvalidNature(IBabDictionary dictionary, uint line, uint nature)
		{
			return m_onDictImportInvalidNature?.Invoke(dictionary, line, nature) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportDuplicateWordHandler OnDictImportDuplicateWord
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportDuplicateWord = (DictImportDuplicateWordHandler)System.Delegate.Combine(m_onDictImportDuplicateWord, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportDuplicateWord = (DictImportDuplicateWordHandler)System.Delegate.Remove(m_onDictImportDuplicateWord, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportDuplicateWord(IBabDictionary dictionary, uint line, uint firstLine)
		{
			return m_onDictImportDuplicateWord?.Invoke(dictionary, line, firstLine) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportOverWriteWordHandler OnDictImportOverWriteWord
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportOverWriteWord = (DictImportOverWriteWordHandler)System.Delegate.Combine(m_onDictImportOverWriteWord, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportOverWriteWord = (DictImportOverWriteWordHandler)System.Delegate.Remove(m_onDictImportOverWriteWord, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportOverWriteWord(IBabDictionary dictionary, uint line, uint firstLine)
		{
			return m_onDictImportOverWriteWord?.Invoke(dictionary, line, firstLine) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportInvalidPhonemeHandler OnDictImportInvalidPhoneme
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportInvalidPhoneme = (DictImportInvalidPhonemeHandler)System.Delegate.Combine(m_onDictImportInvalidPhoneme, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportInvalidPhoneme = (DictImportInvalidPhonemeHandler)System.Delegate.Remove(m_onDictImportInvalidPhoneme, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportInvalidPhoneme(IBabDictionary dictionary, uint line, string phoneme)
		{
			return m_onDictImportInvalidPhoneme?.Invoke(dictionary, line, phoneme) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportInvalidNatureNameHandler OnDictImportInvalidNatureName
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportInvalidNatureName = (DictImportInvalidNatureNameHandler)System.Delegate.Combine(m_onDictImportInvalidNatureName, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportInvalidNatureName = (DictImportInvalidNatureNameHandler)System.Delegate.Remove(m_onDictImportInvalidNatureName, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportInvalidNatureName(IBabDictionary dictionary, uint line, string nature)
		{
			return m_onDictImportInvalidNatureName?.Invoke(dictionary, line, nature) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportProgressHandler OnDictImportProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportProgress = (DictImportProgressHandler)System.Delegate.Combine(m_onDictImportProgress, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportProgress = (DictImportProgressHandler)System.Delegate.Remove(m_onDictImportProgress, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportProgress(IBabDictionary dictionary, uint line, uint lines)
		{
			return m_onDictImportProgress?.Invoke(dictionary, line, lines) ?? default(BabTtsDictProcActions);
		}

		public virtual event DictImportOverWriteWordInfoHandler OnDictImportOverWriteWordInfo
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_onDictImportOverWriteWordInfo = (DictImportOverWriteWordInfoHandler)System.Delegate.Combine(m_onDictImportOverWriteWordInfo, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_onDictImportOverWriteWordInfo = (DictImportOverWriteWordInfoHandler)System.Delegate.Remove(m_onDictImportOverWriteWordInfo, value);
			}
		}

		[SpecialName]
		protected virtual BabTtsDictProcActions raise_OnDictImportOverWriteWordInfo(IBabDictionary dictionary, string word, OverwriteInfo info)
		{
			return m_onDictImportOverWriteWordInfo?.Invoke(dictionary, word, info) ?? default(BabTtsDictProcActions);
		}

		private static unsafe string UTF8ToString(sbyte* utf8)
		{
			// 65001 is the Windows code-page number for UTF-8, so the bytes are decoded as UTF-8
			// by the shared code-page converter.
			return CPToString(utf8, 65001u);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in ReleaseResources. The disposing path only routes through
			// OldReleaseResources first.
			if (disposing)
			{
				OldReleaseResources();
			}
			else
			{
				ReleaseResources();
			}
		}

		/// <summary>
		/// Public entry point. It releases native resources and suppresses finalization for this
		/// instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
