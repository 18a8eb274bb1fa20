/*
 * Forwards CBabTTSNet's dictionary calls to one BabTTS engine, which the constructor creates and
 * ReleaseResources disposes. Dictionary handles cross this layer as ulong: Handle turns them back
 * into IntPtr before each engine call, and DictLoad converts the other way. The uint indexer turns
 * a dictionary number counted from 1 into a CBabDictionary built on that engine handle.
 * CBabDictionary reads the handle back through DictHandle and sends its info and entry calls here.
 * The default-list calls report not implemented, instance info reports a fixed code page, and both
 * the filter enumerator and CBabPhonemes yield nothing.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;

namespace BriteNia.BabTTS4Net
{
    /// <summary>The engine calls of the interface variant, made through BabTTSNet's BabTTS.</summary>
    internal partial class CBabTTSNet : IDictionaryProp, IFilterValueProp, IPausesProp
    {
        /// <summary>
        /// Created once in the constructor and disposed by ReleaseResources; every Dict call below
        /// goes through it.
        /// </summary>
        private readonly BabTTS m_engine;

        internal CBabTTSNet()
        {
            m_engine = new BabTTS();
            // The voice list is read once, right after the engine is created.
            m_voices = m_engine.VoiceList;
        }

        /// <summary>
        /// The cast to long keeps the bits, so a ulong above long.MaxValue becomes a negative long
        /// with the same 64-bit pattern.
        /// </summary>
        private static IntPtr Handle(ulong handle) => new IntPtr((long)handle);

        public virtual unsafe IBabDictionary this[uint index]
        {
            get
            {
                var dictionary = m_engine.Dictionary(index);
                if (dictionary == null)
                    return null;
                // A new CBabDictionary is built on each read from the handle value cast to a
                // pointer; FindHandle gives 0 when the number has no handle.
                var handle = FindHandle(index);
                return new CBabDictionary(this, null, (void*)handle);
            }
        }

        // The engine numbers loaded dictionaries from 1, in the order they were loaded
        private long FindHandle(uint index)
        {
            var handles = m_engine.DictHandles;
            // With three handles, index 1 gives handles[0] and index 3 gives handles[2], while
            // index 0 or 4 gives 0.
            return index >= 1 && index <= handles.Count ? (long)handles[(int)index - 1] : 0;
        }

        internal int DictGetNumLoaded => m_engine.DictGetNumLoaded;
        internal int DictGetMax => m_engine.DictGetMax;

        internal BabTtsError DictLoad(out ulong handle, string filename)
        {
            // The out IntPtr is widened to ulong through its long value, the reverse of Handle;
            // handle is set whatever result the engine gives.
            var result = m_engine.DictLoad(out var pointer, filename);
            handle = (ulong)pointer.ToInt64();
            return result;
        }

        internal BabTtsError DictUnload(ulong handle) => m_engine.DictUnload(Handle(handle));
        internal BabTtsError DictSaveAll() => m_engine.DictSaveAll();
        internal BabTtsError DictUnloadAll() => m_engine.DictUnloadAll();
        internal BabTtsError DictImport(ulong handle, string buffer, BabTtsImportFlags flags, CBabDictionary dictionary) => m_engine.DictImport(Handle(handle), buffer, flags, null);
        internal BabTtsError DictExport(ulong handle, string filename, BabTtsExportFlags flags) => m_engine.DictExport(Handle(handle), filename, flags);
        internal int DictGetNumEntries(ulong handle) => m_engine.DictGetNumEntries(Handle(handle));
        internal int DictIsModified(ulong handle) => m_engine.DictIsModified(Handle(handle));
        internal BabTtsError DictEnable(ulong handle) => m_engine.DictEnable(Handle(handle));
        internal BabTtsError DictDisable(ulong handle) => m_engine.DictDisable(Handle(handle));
        internal BabTtsError DictGetEntry(ulong handle, uint index, out string word) => m_engine.DictGetEntry(Handle(handle), index, out word);
        internal BabTtsError DictGetEntryEx(ulong handle, uint index, out string word) => m_engine.DictGetEntryEx(Handle(handle), index, out word);
        internal BabTtsError DictGetInfo(ulong handle, BABTTSDICTINFO info) => m_engine.DictGetInfo(Handle(handle), info);
        internal BabTtsError DictSetInfo(ulong handle, BABTTSDICTINFO info) => m_engine.DictSetInfo(Handle(handle), info);

        /// <summary>The default dictionaries, as a list of ids; the engine has none of its own.</summary>
        internal BabTtsError DictGetDefList(ref string ids)
        {
            // ids is cleared first, so the caller never keeps an old list when the call reports
            // not implemented.
            ids = string.Empty;
            return BabTtsError.E_BABTTS_NOTIMPLEMENTED;
        }

        internal BabTtsError DictSetDefList(string ids) => BabTtsError.E_BABTTS_NOTIMPLEMENTED;

        internal BabTtsError GetInstanceInfo(out BABTTSINFO info)
        {
            // 65001 is the UTF-8 code page; the other fields keep their default values.
            info = new BABTTSINFO { dwCodePage = 65001 };
            return BabTtsError.Ok;
        }

        private void ReleaseResources()
        {
            m_engine.Dispose();
        }

        /// <summary>
        /// Scans for the zero byte that ends the text and decodes only the bytes before it, so for
        /// the bytes 'h', 'i', 0 the length is 2. A null pointer gives null, not an empty string.
        /// </summary>
        private static unsafe string CPToString(sbyte* text, uint codePage)
        {
            if (text == null)
                return null;
            var length = 0;
            while (text[length] != 0)
                length++;
            return Encoding.GetEncoding((int)codePage).GetString((byte*)text, length);
        }

        /// <summary>
        /// Enumerates nothing: MoveNext is false at once, so a foreach ends without reading
        /// Current, which throws if it is read.
        /// </summary>
        private class MyFilterEnumerator : IEnumerator
        {
            public MyFilterEnumerator(CBabTTSNet tts)
            {
            }

            public object Current => throw new InvalidOperationException();
            public bool MoveNext() => false;
            public void Reset()
            {
            }
        }
    }

    internal partial class CBabDictionary
    {
        /// <summary>
        /// Reads the 64-bit value stored at m_dicohandle on every access, so it follows any change
        /// made there.
        /// </summary>
        private ulong DictHandle
        {
            get
            {
                unsafe
                {
                    return (ulong)(*(long*)m_dicohandle);
                }
            }
        }

        public virtual BabTtsError GetInfo(ref BABTTSDICTINFO info)
        {
            // A null info is replaced by a new one so the engine always has an object to fill, and
            // the caller gets that object back through ref.
            info = info ?? new BABTTSDICTINFO();
            // Each of these calls stores its result in m_lasterror as well as returning it.
            return m_lasterror = m_babtts.DictGetInfo(DictHandle, info);
        }

        public virtual BabTtsError SetInfo(BABTTSDICTINFO info) => m_lasterror = m_babtts.DictSetInfo(DictHandle, info);

        public virtual BabTtsError GetEntry(uint index, out string word) => m_lasterror = m_babtts.DictGetEntry(DictHandle, index, out word);

        public virtual BabTtsError GetEntryEx(uint index, out string word) => m_lasterror = m_babtts.DictGetEntryEx(DictHandle, index, out word);
    }

    /// <summary>The engine's phonemes: the engine here has no phoneme table to list.</summary>
    internal class CBabPhonemes : IBabPhonemes
    {
        /// <summary>
        /// Count is always 0 and the enumerator comes from an empty array, so enumerating yields
        /// nothing; the tts argument is not kept.
        /// </summary>
        public CBabPhonemes(CBabTTSNet tts)
        {
        }

        public int Count => 0;

        public IEnumerator GetEnumerator() => Array.Empty<object>().GetEnumerator();
    }
}
