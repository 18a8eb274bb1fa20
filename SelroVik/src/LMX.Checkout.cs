namespace SelroVik
{
  using System;

  public partial class LMX
  {
    /// <summary>Starts the licence library for this object.</summary>
    unsafe public LMX_STATUS Init()
    {
      void *handle = null;
      _LMX_SUCCESS LmxStat = LibraryAPI.LMX_Init(&handle);
      m_LmxHandle = handle;

      GC.KeepAlive(this);
      return ((LMX_STATUS)LmxStat);
    }

    /// <summary>Checks out count licences of a feature of at least the given version.</summary>
    unsafe public LMX_STATUS Checkout(string strFeatureName, int nMajorVer, int nMinorVer, int nCount)
    {
      _LMX_SUCCESS LmxStat = LibraryAPI.LMX_Checkout(m_LmxHandle, strFeatureName, nMajorVer, nMinorVer, nCount);

      GC.KeepAlive(this);
      return ((LMX_STATUS)LmxStat);
    }

    /// <summary>Gives back licences of a feature checked out before.</summary>
    unsafe public LMX_STATUS Checkin(string strFeatureName, int nCount)
    {
      _LMX_SUCCESS LmxStat = LibraryAPI.LMX_Checkin(m_LmxHandle, strFeatureName, nCount);

      GC.KeepAlive(this);
      return ((LMX_STATUS)LmxStat);
    }

    unsafe private LMX_STATUS CustomHostidDelegateProc(_LMX_HOSTID *pHostid, Int32 *npHostids)
    {
      if (m_CustomHostidUserCB == null)
      {
        GC.KeepAlive(this);
        return (LMX_STATUS.LMX_NOT_IMPLEMENTED);
      }

      int nHostids = *npHostids;
      LMX_HOSTID[] LmxHostids = LMX_HELPER.ConvertHostids(pHostid, nHostids);
      LMX_STATUS LmxStat = m_CustomHostidUserCB(LmxHostids, ref nHostids);
      *npHostids = nHostids;

      GC.KeepAlive(this);
      return (LmxStat);
    }
  }
}
