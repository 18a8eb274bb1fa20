/*
 * Reads and writes a dictionary's info through the engine. Each call reads the 64-bit handle
 * stored at m_dicohandle, passes it to m_babtts, and records the result in m_lasterror. A null
 * info is replaced by a new one before it is filled.
 */
namespace BriteNia.BabTTSNet
{
    public unsafe partial class BabDictionary
    {
        public BabTtsError GetInfo(ref BABTTSDICTINFO info)
        {
            var handle = new System.IntPtr(*((long*)m_dicohandle));
            info = info ?? new BABTTSDICTINFO();
            m_lasterror = m_babtts.DictGetInfo(handle, info);
            return m_lasterror;
        }

        public BabTtsError SetInfo(BABTTSDICTINFO info)
        {
            var handle = new System.IntPtr(*((long*)m_dicohandle));
            m_lasterror = m_babtts.DictSetInfo(handle, info);
            return m_lasterror;
        }
    }
}
