/*
 * Wraps a native dictionary handle, and the list of loaded dictionaries, in managed classes that
 * pass each operation on to a BabTTS instance. A BabDictionary keeps its handle in an 8-byte
 * unmanaged cell. It reads the handle back into an IntPtr for each call, stores most results in
 * LastError, and on Dispose frees only that cell. BabDictionaryEntries reads words by index
 * through its dictionary, trying the Ex call before the plain one. BabDictionaries asks BabTTS for
 * counts and dictionaries on every access instead of caching them. Both collections enumerate by
 * index and re-read the live count at each step.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BriteNia.BabTTSNet
{
	public unsafe partial class BabDictionary : System.IDisposable
    {
        /// <summary>
        /// Unmanaged 8-byte cell that holds the native dictionary handle. The constructor allocates
        /// it and Dispose frees it and sets this field to null, so every other member must run
        /// before Dispose.
        /// </summary>
        TTSWrap* m_dicohandle;
        /// <summary>
        /// The BabTTS object that every dictionary operation is forwarded to, together with the
        /// handle.
        /// </summary>
        BabTTS m_babtts;
        void* m_tts;
        /// <summary>
        /// Result of the last call that records one. Unload, Import, Export, NumEntries and
        /// IsModified leave it unchanged, so after those it still shows an earlier result.
        /// </summary>
        BabTtsError m_lasterror;

        /// <summary>
        /// Stores the handle as a 64-bit value whatever the pointer size, and each member widens it
        /// back with new IntPtr(long).
        /// </summary>
        public BabDictionary(BabTTS pBabTTS, void* pbabtts, void* dicohandle)
        {
            m_tts = pbabtts;
            m_babtts = pBabTTS;
            // AllocHGlobal returns uninitialised memory, so the cell is set to zero before the
            // handle is written into it.
            m_dicohandle = (TTSWrap*)Marshal.AllocHGlobal(sizeof(long)).ToPointer();
            *((long*)m_dicohandle) = 0L;
            *((long*)m_dicohandle) = (long)dicohandle;
            m_lasterror = BabTtsError.E_BABTTS_NOERROR;
            GC.KeepAlive(this);
        }
        public BabTtsError Unload()
        {
            // Unload does not record its result in LastError and does not release the cell, so
            // Dispose is still needed afterwards.
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictUnload(handle);
            // Keeps this instance reachable until the native call has returned, so it cannot be
            // collected while its handle is in use. Every forwarding member ends the same way.
            GC.KeepAlive(this);
            return result;
        }
        public BabTtsError Save(String filename)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictSave(handle, filename);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }

        public BabTtsError Save()
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictSave(handle);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }

        public BabTtsError SetPassword(String Str1, String Str2)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictSetPassword(handle, Str1, Str2);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }
        public BabTtsError AddWord(String word, String transcription, BabTtsWordType wordtype)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictAddWord(handle, word, transcription, wordtype);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }
        public BabTtsError RemoveWord(String word)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictRemoveWord(handle, word);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Both out values come straight from DictGetWordTrans, so check the returned error before
        /// using them.
        /// </summary>
        public BabTtsError GetWordTrans(String word, out String transcription, out BabTtsWordType wordtype)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictGetWordTrans(handle, word, out transcription, out wordtype);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }
        public BabTtsError AddWordEx(String word, String transcription, BabTtsWordType wordtype)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictAddWordEx(handle, word, transcription, wordtype);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }
        public BabTtsError RemoveWordEx(String word)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictRemoveWordEx(handle, word);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }
        public BabTtsError GetWordTransEx(String word, out String transcription, out BabTtsWordType wordtype)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictGetWordTransEx(handle, word, out transcription, out wordtype);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Passes this dictionary object along with its handle. Unlike most members, it does not
        /// store the result in LastError.
        /// </summary>
        public BabTtsError Import(String buffer, BabTtsImportFlags flags)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictImport(handle, buffer, flags, this);
            GC.KeepAlive(this);
            return result;
        }
        public BabTtsError Export(String filename, BabTtsExportFlags flags)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictExport(handle, filename, flags);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Asks the native side on every read; the value is never cached.
        /// </summary>
        public int NumEntries
        {
            get
            {
                IntPtr handle = new IntPtr(*((long*)m_dicohandle));
                int result = m_babtts.DictGetNumEntries(handle);
                GC.KeepAlive(this);
                return result;
            }
        }

        public BabTtsError LastError
        {
            get
            {
                return m_lasterror;
            }
        }

        /// <summary>
        /// Returns the raw int from DictIsModified rather than converting it to a bool.
        /// </summary>
        public int IsModified
        {
            get
            {
                IntPtr handle = new IntPtr(*((long*)m_dicohandle));
                int result = m_babtts.DictIsModified(handle);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Write-only. A setter cannot return a value, so the outcome is visible only through
        /// LastError. For example, Enabled = false calls DictDisable and stores that call's result.
        /// </summary>
        public bool Enabled
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (!value)
                {
                    IntPtr handle = new IntPtr(*((long*)m_dicohandle));
                    m_lasterror = m_babtts.DictDisable(handle);
                }
                else
                {
                    IntPtr handle = new IntPtr(*((long*)m_dicohandle));
                    m_lasterror = m_babtts.DictEnable(handle);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The getter starts from a null reference and returns whatever GetInfo leaves in it. The
        /// setter hands the value to SetInfo.
        /// </summary>
        public BABTTSDICTINFO Info
        {
            get
            {
                BABTTSDICTINFO pBABTTSInfo = null;
                GetInfo(ref pBABTTSInfo);
                return pBABTTSInfo;
            }

            set
            {
                SetInfo(value);
            }
        }

        /// <summary>
        /// Each read builds a new entries view over this dictionary; nothing is copied.
        /// </summary>
        public BabDictionaryEntries Entries
        {
            get
            {
                return new BabDictionaryEntries(this);
            }
        }

        /// <summary>
        /// The ref argument is passed on as out, so its incoming value is ignored and DictGetEntry
        /// overwrites it.
        /// </summary>
        public BabTtsError GetEntry(uint dwIndex, ref String word)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictGetEntry(handle, dwIndex, out word);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }
        public BabTtsError GetEntryEx(uint dwIndex, ref String word)
        {
            IntPtr handle = new IntPtr(*((long*)m_dicohandle));
            BabTtsError result = m_babtts.DictGetEntryEx(handle, dwIndex, out word);
            m_lasterror = result;
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Frees only the 8-byte handle cell, not the native dictionary. Call Unload first if the
        /// dictionary itself should go. When disposing is false, nothing happens.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing && m_dicohandle != null)
            {
                Marshal.FreeHGlobal(new IntPtr(m_dicohandle));
                m_dicohandle = null;
                GC.KeepAlive(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
		
    /// <summary>
    /// Read-only, index-based view of the words in one BabDictionary.
    /// </summary>
    public class BabDictionaryEntries : System.Collections.IEnumerable, System.IDisposable
    {
        int nItems;
        BabDictionary m_dico;
        public BabDictionaryEntries(BabDictionary dico)
        {
            m_dico = dico;
            nItems = dico.NumEntries;
        }

        /// <summary>
        /// Reads the word at idx with GetEntryEx. If that reports an invalid parameter or not
        /// implemented, it reads the word again with GetEntry.
        /// </summary>
        public String this[int idx]
        {
            get
            {
                BabTtsError error;
                String word = null;
                error = m_dico.GetEntryEx((uint)idx, ref word);
                // Any other error returns whatever GetEntryEx wrote to word. The fallback's own
                // error is not checked, so after a fallback LastError holds GetEntry's result.
                if (BabTtsError.E_BABTTS_NOTVALIDPARAMETER == error || BabTtsError.E_BABTTS_NOTIMPLEMENTED == error)
                    m_dico.GetEntry((uint)idx, ref word);
                return word;
            }
        }

        public int Count
        {
            get
            {
                // Asks the dictionary on every read, so the count reflects words added or removed
                // after this view was created.
                return m_dico.NumEntries;
            }
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            return new BabDictionaryEntries.MyEnumerator(this);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Zero-based cursor: it starts before the first entry and is checked against the live
        /// Count.
        /// </summary>
        public class MyEnumerator : System.Collections.IEnumerator
        {
            private int nIndex;
            private BabDictionaryEntries collection;
            public MyEnumerator(BabDictionaryEntries coll)
            {
                this.collection = coll;
                nIndex = -1;
            }
            public virtual void Reset()
            {
                nIndex = -1;
            }
            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // Increments first, then tests. With 3 entries, successive calls land on 0, 1 and
                // 2 and return true; the fourth lands on 3 and returns false.
                ++nIndex;
                return nIndex < collection.Count;
            }
            public virtual Object Current
            {
                get
                {
                    // Throws before the first MoveNext and after the end, because the index is
                    // then -1 or at least Count.
                    if (nIndex >= 0 && nIndex < collection.Count)
                        return collection[nIndex];
                    throw new InvalidOperationException();
                }
            }

        }

    }

    /// <summary>
    /// View over the dictionaries loaded in a BabTTS instance. Count, NumLoaded and Max are read
    /// from it on every access.
    /// </summary>
    [Description("List of Dictionaries")]
    public class BabDictionaries : System.Collections.IEnumerable, System.IDisposable
    {
        int nItems;
        BabTTS m_tts;
        public BabDictionaries(BabTTS tts)
        {
            m_tts = tts;
            nItems = tts.DictGetNumLoaded;
        }

        [Description("Load a new dictionary")]
        public BabDictionary Load(String filename)
        {
            int idx;
            IntPtr handle = IntPtr.Zero;
            // The handle filled in by DictLoad is not used further. The new dictionary is fetched
            // by index instead.
            if (BabTtsError.E_BABTTS_NOERROR == m_tts.DictLoad(out handle, filename))
            {
                idx = m_tts.DictGetNumLoaded;
                nItems = idx;
                // Uses the new loaded count as the index. For example, with one dictionary loaded,
                // a successful load makes the count 2 and returns Dictionary(2). On failure, null
                // is returned instead.
                return m_tts.Dictionary((uint)idx);
            }
            return null;
        }

        [Description("Save all dictionaries")]
        public BabTtsError SaveAll()
        {
            return m_tts.DictSaveAll();
        }

        [Description("Unloads all dictionaries")]
        public BabTtsError UnloadAll()
        {
            // The loaded count is read again after unloading. The result of DictUnloadAll is
            // returned unchanged.
            BabTtsError result = m_tts.DictUnloadAll();
            nItems = m_tts.DictGetNumLoaded;
            return result;
        }

        public int Count
        {
            get
            {
                return m_tts.DictGetNumLoaded;
            }
        }
        public int NumLoaded
        {
            get
            {
                return m_tts.DictGetNumLoaded;
            }
        }

        public int Max
        {
            get
            {
                return m_tts.DictGetMax;
            }
        }

        /// <summary>
        /// Passes idx to BabTTS.Dictionary as a uint. The enumerator below uses indices from 1 up
        /// to the loaded count.
        /// </summary>
        public BabDictionary this[int idx]
        {
            get
            {
                return m_tts.Dictionary((uint)idx);
            }
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            return new BabDictionaries.MyEnumerator(this);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// One-based cursor: it starts at 0 and each step moves to the next index.
        /// </summary>
        public class MyEnumerator : System.Collections.IEnumerator
        {
            private int nIndex;
            private BabDictionaries collection;
            public MyEnumerator(BabDictionaries coll)
            {
                this.collection = coll;
                nIndex = 0;
            }
            public virtual void Reset()
            {
                nIndex = 0;
            }
            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // With 2 dictionaries loaded, successive calls reach 1 and 2 and return true; the
                // third reaches 3 and returns false.
                ++nIndex;
                return nIndex <= collection.NumLoaded;
            }
            public virtual Object Current
            {
                get
                {
                    // Throws unless the cursor is between 1 and NumLoaded, both included.
                    if (nIndex >= 1 && nIndex <= collection.NumLoaded)
                        return collection[nIndex];
                    throw new InvalidOperationException();
                }
            }
        }
    }

}
