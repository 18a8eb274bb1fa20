/*
 * Wraps a native licensing library for .NET. Plain data classes carry host-id, feature, lease,
 * queue, user and license details, and LMX_HELPER copies native host-id structs into them. LMX
 * owns a native handle and seven callback delegates held by GC handles; each delegate's proc
 * converts native arguments and forwards them to a user callback stored by a SetOption overload.
 * LmxLicense reads a feature name, version and count by reflection from the licensed type, calls
 * Init then Checkout when it is built, and calls Checkin then Free on dispose. LmxLicenseProvider
 * plugs this into System.ComponentModel licensing and returns null unless the checkout status is
 * success.
 */
namespace SelroVik
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.ComponentModel;
  
  /// <summary>
  /// LMX Hostid
  /// </summary>
  public class LMX_HOSTID
  {
    public LMX_HOSTID()
    {
    }

    /// <summary>
    /// Filled by casting the native enum value with no range check, so a number with no matching
    /// member is kept as an unnamed enum value.
    /// </summary>
    public LMX_HOSTID_TYPE eHostidType { get; set;}
    public string strDescription { get; set;}
    public string strValue { get; set;} 
  }

  /// <summary>
  /// Helpers
  /// </summary>
  internal class LMX_HELPER
  {
    public LMX_HELPER()
    {
    }

    /// <summary>
    /// The pointer must address a valid native struct. Both strings are copied up to their first
    /// null terminator, so the result does not refer to native memory once this returns.
    /// </summary>
    unsafe internal static LMX_HOSTID ConvertToLMXHostid(_LMX_HOSTID *HostidPtr)
    {
      LMX_HOSTID LmxHostid = new LMX_HOSTID();

      LmxHostid.eHostidType = (LMX_HOSTID_TYPE)HostidPtr->eHostidType;
      LmxHostid.strDescription = new string(HostidPtr->szDescription);
      LmxHostid.strValue = new string(HostidPtr->szValue);

      return (LmxHostid);
    }

    /// <summary>
    /// The pointer must address at least nHostids contiguous structs. &amp;pHostids[i] steps by the
    /// struct size; for example, i = 2 is pHostids plus twice sizeof(_LMX_HOSTID). A count of 0
    /// gives an empty array, and a negative count throws OverflowException when the array is
    /// created.
    /// </summary>
    public static unsafe LMX_HOSTID[] ConvertHostids(_LMX_HOSTID *pHostids, int nHostids)
    {
      LMX_HOSTID[] Hostids = new LMX_HOSTID[nHostids];

      for (int i = 0; i < nHostids; ++i)
      {
        Hostids[i] = LMX_HELPER.ConvertToLMXHostid(&pHostids[i]);
      }

      return Hostids;
    }
  }

  /// <summary>
  /// LMX Feature Information
  /// </summary>
  public class LMX_FEATURE_INFO
  {
    public string strFeatureName { get; set;}
    public string strVendorName { get; set;}
    public string strStartDate { get; set;}
    public string strEndDate { get; set;}
    public string strActualExpireTime { get; set;}
    public string strMaintenanceStartDate { get; set;}
    public string strMaintenanceEndDate { get; set;}
    public string strIssuedDate { get; set;}
    public string strPlatforms{ get; set;}
    public string strComment { get; set;}
    public string strData { get; set;}
    public string strLicensee { get; set;}
    public string strKeyComment { get; set;}
    public string strKey { get; set;}
    public string strOptions { get; set;}
    public string strSN { get; set;}
    public int nAvailableLicCount { get; set;}
    public int nUsedLicCount { get; set;}
    public int nMajorVer { get; set;}
    public int nMinorVer { get; set;}
    public int nSoftLimit { get; set;}
    public int nShareCode { get; set;}
    public LMX_LICENSE_TYPE eLicenseType { get; set; }
    public int nKeyType { get; set;}
    public string strPath { get; set;}
    /// <summary>
    /// Nothing in this class keeps these counts equal to the lengths of ClientLicenseHostid and
    /// ServerLicenseHostid; whoever fills the object sets both.
    /// </summary>
    public int nClientLicenseHostids { get; set;}
    public int nServerLicenseHostids { get; set;}
    public LMX_HOSTID[] ClientLicenseHostid { get; set; }
    public LMX_HOSTID[] ServerLicenseHostid { get; set; }
    public int nHoldSeconds { get; set;}
    public int nMinCheckoutSeconds { get; set;}
    public int nBorrowHours { get; set;}
    public int nGraceHours { get; set;}
    public int nActualBorrowHours { get; set;}
    public string strUniqueID { get; set;}
    public int nSystemClockCheck { get; set;}
    public int nHostidLicenseMatchRate { get; set;}
    public int nHostidActualMatchRate { get; set;}
    public int nUserBasedCount { get; set;}
    public int nHostBasedCount { get; set;}
    public int[] sTimeZones { get; set;} 
    /// <summary>
    /// Likewise, this count is set separately from sTimeZones and is not checked against its
    /// length.
    /// </summary>
    public int nTimeZonesCount { get; set;}
    public int nTrialUses { get; set;}
    public int nBlacklisted;
  }

  /// <summary>
  /// LMX Client queued task information
  /// </summary>
  public class LMX_CLIENT_QUEUE
  {
    public string strFeatureName { get; set; }
    public int nQueueCount { get; set; }
    public string strQueueTime { get; set; }
  }

  /// <summary>
  /// LMX Client lease information
  /// </summary>
  public class LMX_CLIENT_LEASE
  {
    public string strFeatureName { get; set; }
    public string strUniqueID { get; set; }
    public int nLeaseCount { get; set; }
    public string strCheckoutTime { get; set; }
    public string strBorrowExpireTime { get; set; }
  }

  /// <summary>
  /// LMX Client user entry
  /// </summary>
  public class LMX_CLIENT_USER
  {
    /// <summary>
    /// LeaseList and QueueList below start as null, so they must be created before entries are
    /// added.
    /// </summary>
    public string strIP { get; set; }
    public string strUsername { get; set; }
    public string strHostname { get; set; }
    public string strLoginTime { get; set; }
    //  Lease information
    public List<LMX_CLIENT_LEASE> LeaseList { get; set; }
    //  Queued request information
    public List<LMX_CLIENT_QUEUE> QueueList { get; set; }
  }

    /// <summary>
    /// LMX License Information
    /// </summary>
    
    public class LMX_LICENSE_INFO
    {
      public LMX_LICENSE_TYPE eLicenseType { get; set; }
      public string strPath { get; set; }
      public int nPort { get; set; }
      public string strVendorName { get; set; }
      public string strVersion { get; set; }
      public int nServerUptimeSeconds { get; set; }
      public LMX_STATUS LmxStat { get; set; }
      public string[] HalPath { get; set; }
      /// <summary>
      /// FeatureList and UserList are null until assigned; readers should check before enumerating.
      /// </summary>
      public List<LMX_FEATURE_INFO> FeatureList { get; set; }
      public List<LMX_CLIENT_USER> UserList { get; set; } 
    }

  /// <summary>
  /// LMX - C# Wrapper class
  /// </summary>
  public partial class LMX : IDisposable
  {
    public static uint LMX_MAX_LONG_STRING_LENGTH = 2048;
    public static uint LMX_MAX_SHORT_STRING_LENGTH = 256;
    /// <summary>
    /// Evaluates to 2048 * 256 = 524288.
    /// </summary>
    public static uint LMX_MAX_VERY_LONG_STRING_LENGTH = 2048 * 256;

    public static uint LMX_MAX_FIELD_LENGTH = 8192;
    public static uint LMX_MIN_NAME_LENGTH = 1;
    public static uint LMX_MAX_NAME_LENGTH = 64;
    public static uint LMX_MIN_COUNT = 1;
    /// <summary>
    /// Int32.MaxValue stored as uint is 2147483647, so a count within this bound still fits an
    /// Int32 parameter.
    /// </summary>
    public static uint LMX_MAX_COUNT = Int32.MaxValue;
    public static uint LMX_MIN_VERSION = 0;		  // 00.00
    public static uint LMX_MAX_VERSION = 9999;    // 99.99
    public static uint LMX_MAX_HOSTIDS = 16;      // Must not be changed

    /// <summary>
    /// Apart from zero, these sharing values are distinct single bits: 1, 2 and 256.
    /// </summary>
    public static uint LMX_SHARE_NONE = 0;
    public static uint LMX_SHARE_HOST = 1;
    public static uint LMX_SHARE_USER = 2;
    public static uint LMX_SHARE_TS = 256;

    public static uint LMX_MAX_BORROW_HOURS = 8760;  // 1 year
    public static uint LMX_MAX_GRACE_HOURS = 168;    // 1 week

    public static uint LMX_TYPE_LOCAL = 0;
    public static uint LMX_TYPE_NETWORK = 1;
    public static uint LMX_TYPE_BORROW = 2;
    public static uint LMX_TYPE_GRACE = 3;
    public static uint LMX_TYPE_TRIAL = 4;

    public static int LMX_ALL_LICENSES = 0;
    public static string LMX_ALL_FEATURES = "";
    /// <summary>
    /// The special counts are negative (-1, -2, -3), so they cannot collide with a real license
    /// count of zero or more.
    /// </summary>
    public static int LMX_UNLIMITED_COUNT = -1;
    public static int LMX_LOGICAL_CPU_COUNT = -2;
    public static int LMX_PHYSICAL_CPU_COUNT = -3;
    /// <summary>
    /// Handle passed to every handle-based native call in this class. The constructor and Free set
    /// it to null.
    /// </summary>
    private unsafe void* m_LmxHandle;

    #region Events
    /// <summary>
    /// Each callback kind has a pair of delegates. The public CallBack takes managed arrays and
    /// strings, and the unsafe Delegate matches the native signature with pointers. Three fields
    /// follow each pair: a GC handle, the native-shaped delegate and the user callback.
    /// </summary>
    public delegate LMX_STATUS CustomHostidCallBack(LMX_HOSTID[] pHostid, ref int npHostids);
    unsafe public delegate LMX_STATUS CustomHostidDelegate(_LMX_HOSTID *pHostid, Int32 *npHostids);

    /// <summary>
    /// Keeps the native-shaped delegate reachable, so it is not collected while native code may
    /// still hold a function pointer to it.
    /// </summary>
    GCHandle m_gchCustomHostidCB;
    CustomHostidDelegate m_CustomHostidDelegate;
    CustomHostidCallBack m_CustomHostidUserCB;

    public delegate LMX_STATUS HostidCompareCallBack(LMX_KEY_HOSTID_TYPE eKeyHostidType,
      LMX_HOSTID[] pLicenseHostid,
      LMX_HOSTID[] pSystemHostid);
    /// <summary>
    /// global:: selects the enum in the global namespace, which is the native-side type, rather
    /// than the SelroVik type of the same name used in the managed callback.
    /// </summary>
    unsafe public delegate LMX_STATUS HostidCompareDelegate(global::LMX_KEY_HOSTID_TYPE eKeyHostidType,
      _LMX_HOSTID *pLicenseHostid,
      Int32 nLicenseHostids,
      _LMX_HOSTID *pSystemHostid,
      Int32 nSystemHostids);

    GCHandle m_gchHostidCompareCB;
    HostidCompareDelegate m_HostidCompareDelegate;
    HostidCompareCallBack m_HostidCompareUserCB;

    /// <summary>
    /// The procs below always pass null for pVendorData, so user callbacks never receive vendor
    /// data.
    /// </summary>
    public delegate void HeartbeatConnectionLostCallBack(ValueType pVendorData,
      string strHost, Int32 nPort, Int32 nFailedHeartbeats);
    unsafe public delegate void HeartbeatConnectionLostDelegate(void *pVendorData,
      sbyte *szHost, Int32 nPort, Int32 nFailedHeartbeats);

    GCHandle m_gchHeartbeatConnectionLostCB;
    HeartbeatConnectionLostDelegate m_HeartbeatConnectionLostDelegate;
    HeartbeatConnectionLostCallBack m_HeartbeatConnectionLostUserCB;

    public delegate void HeartbeatCheckoutFailureCallBack(ValueType pVendorData,
      string strFeatureName, Int32 nUsedLicCount,
      LMX_STATUS LmxStat);
    /// <summary>
    /// The native status arrives as _LMX_SUCCESS and is cast by value to LMX_STATUS before reaching
    /// the user callback.
    /// </summary>
    unsafe public delegate void HeartbeatCheckoutFailureDelegate(void *pVendorData,
      sbyte *szFeatureName,
      Int32 nUsedLicCount,
      _LMX_SUCCESS LmxStat);

    GCHandle m_gchHeartbeatCheckoutFailureCB;
    HeartbeatCheckoutFailureDelegate m_HeartbeatCheckoutFailureDelegate;
    HeartbeatCheckoutFailureCallBack m_HeartbeatCheckoutFailureUserCB;

    public delegate void HeartbeatCheckoutSuccessCallBack(ValueType pVendorData,
      string strFeatureName, Int32 nUsedLicCount);
    unsafe public delegate void HeartbeatCheckoutSuccessDelegate(void *pVendorData,
      sbyte *szFeatureName, Int32 nUsedLicCount);

    GCHandle m_gchHeartbeatCheckoutSuccessCB;
    HeartbeatCheckoutSuccessDelegate m_HeartbeatCheckoutSuccessDelegate;
    HeartbeatCheckoutSuccessCallBack m_HeartbeatCheckoutSuccessUserCB;

    public delegate void HeartbeatRetryFeatureCallBack(ValueType pVendorData,
      string strFeatureName, Int32 nUsedLicCount);
    unsafe public delegate void HeartbeatRetryFeatureDelegate(void *pVendorData,
      sbyte *szFeatureName, Int32 nUsedLicCount);

    GCHandle m_gchHeartbeatRetryFeatureCB;
    HeartbeatRetryFeatureDelegate m_HeartbeatRetryFeatureDelegate;
    HeartbeatRetryFeatureCallBack m_HeartbeatRetryFeatureUserCB;

    public delegate void HeartbeatExitCallBack(ValueType pVendorData);
    unsafe public delegate void HeartbeatExitDelegate(void *pVendorData);

    GCHandle m_gchHeartbeatExitCB;
    HeartbeatExitDelegate m_HeartbeatExitDelegate;
    HeartbeatExitCallBack m_HeartbeatExitUserCB;
    #endregion

    /// <summary>
    /// Only the callback plumbing is built here: each delegate is bound to this instance's proc and
    /// held by a GC handle. No native handle is created, so the handle stays null until something
    /// else sets it.
    /// </summary>
    unsafe public LMX()
    {
      m_LmxHandle = null;

      //
      // Set callbacks
      //
      m_CustomHostidDelegate = new CustomHostidDelegate(this.CustomHostidDelegateProc);
      m_gchCustomHostidCB = GCHandle.Alloc(m_CustomHostidDelegate);

      m_HostidCompareDelegate = new HostidCompareDelegate(this.HostidCompareDelegateProc);
      m_gchHostidCompareCB = GCHandle.Alloc(m_HostidCompareDelegate);

      m_HeartbeatConnectionLostDelegate = new HeartbeatConnectionLostDelegate(this.HeartbeatConnectionLostDelegateProc);
      m_gchHeartbeatConnectionLostCB = GCHandle.Alloc(m_HeartbeatConnectionLostDelegate);

      m_HeartbeatCheckoutFailureDelegate = new HeartbeatCheckoutFailureDelegate(this.HeartbeatCheckoutFailureDelegateProc);
      m_gchHeartbeatCheckoutFailureCB = GCHandle.Alloc(m_HeartbeatCheckoutFailureDelegate);

      m_HeartbeatCheckoutSuccessDelegate = new HeartbeatCheckoutSuccessDelegate(this.HeartbeatCheckoutSuccessDelegateProc);
      m_gchHeartbeatCheckoutSuccessCB = GCHandle.Alloc(m_HeartbeatCheckoutSuccessDelegate);

      m_HeartbeatRetryFeatureDelegate = new HeartbeatRetryFeatureDelegate(this.HeartbeatRetryFeatureDelegateProc);
      m_gchHeartbeatRetryFeatureCB = GCHandle.Alloc(m_HeartbeatRetryFeatureDelegate);

      m_HeartbeatExitDelegate = new HeartbeatExitDelegate(this.HeartbeatExitDelegateProc);
      m_gchHeartbeatExitCB = GCHandle.Alloc(m_HeartbeatExitDelegate);

      // Repeated at the end of most methods. It keeps this instance reachable until that point, so
      // the finalizer, which frees the native handle and the callback handles, cannot run while a
      // call on this object is still in progress.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Dispose(false) calls Free, so an instance that is never disposed still has its native handle
    /// and GC handles released when it is finalized.
    /// </summary>
    ~LMX()
    {
       Dispose(false);
    }

    /// <summary>
    /// Releases the native handle first, then the callback handles. GCHandle.Free clears the handle
    /// stored in the field, so the IsAllocated checks make a second Free skip handles already
    /// released. After this, the delegates may be collected.
    /// </summary>
    public unsafe void Free()
    {
      LibraryAPI.LMX_Free(m_LmxHandle);
      m_LmxHandle = null;
      
      if (m_gchCustomHostidCB.IsAllocated)
        m_gchCustomHostidCB.Free();

      if (m_gchHostidCompareCB.IsAllocated)
        m_gchHostidCompareCB.Free();

      if (m_gchHeartbeatConnectionLostCB.IsAllocated)
        m_gchHeartbeatConnectionLostCB.Free();

      if (m_gchHeartbeatCheckoutFailureCB.IsAllocated)
        m_gchHeartbeatCheckoutFailureCB.Free();

      if (m_gchHeartbeatCheckoutSuccessCB.IsAllocated)
        m_gchHeartbeatCheckoutSuccessCB.Free();

      if (m_gchHeartbeatRetryFeatureCB.IsAllocated)
        m_gchHeartbeatRetryFeatureCB.Free();

      if (m_gchHeartbeatExitCB.IsAllocated)
        m_gchHeartbeatExitCB.Free();

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Uses no handle; the managed status is cast by value to the native enum, and the returned
    /// native string is copied into a managed string.
    /// </summary>
    unsafe public string GetErrorMessageSimple(LMX_STATUS LmxStat)
    {
      string strValue = new String(LibraryAPI.LMX_GetErrorMessageSimple((_LMX_SUCCESS)LmxStat));

      GC.KeepAlive(this);
      return (strValue);
    }

    /// <summary>
    /// Reads the message through this instance's native handle, so it depends on that handle's
    /// state rather than on a status code.
    /// </summary>
    unsafe public string GetErrorMessage()
    {
      string strValue = new String(LibraryAPI.LMX_GetErrorMessage(m_LmxHandle));

      GC.KeepAlive(this);
      return (strValue);
    }

    /// <summary>
    /// The native version number is returned as is, with no decoding.
    /// </summary>
    public int GetVersion()
    {
      int nVersion = LibraryAPI.LMX_GetVersion();

      GC.KeepAlive(this);
      return (nVersion);
    }

    /// <summary>
    /// Setting vendor callback
    /// </summary>
    public LMX_STATUS SetOption(LMX_SETTINGS eOption, HeartbeatExitCallBack cb)
    {
      // The option argument is not used. The delegate is only stored, and
      // HeartbeatExitDelegateProc calls it. Passing null makes that proc do nothing. Success is
      // returned without any native call.
      m_HeartbeatExitUserCB = cb;
      return (LMX_STATUS.LMX_SUCCESS);
    }

    /// <summary>
    /// Setting vendor callback
    /// </summary>
    public LMX_STATUS SetOption(LMX_SETTINGS eOption, HeartbeatRetryFeatureCallBack cb)
    {
      // Stored for HeartbeatRetryFeatureDelegateProc; the option argument is unused and success is
      // always returned.
      m_HeartbeatRetryFeatureUserCB = cb;
      return (LMX_STATUS.LMX_SUCCESS);
    }

    /// <summary>
    /// Setting vendor callback
    /// </summary>
    public LMX_STATUS SetOption(LMX_SETTINGS eOption, HeartbeatCheckoutSuccessCallBack cb)
    {
      // Stored for HeartbeatCheckoutSuccessDelegateProc; the option argument is unused and success
      // is always returned.
      m_HeartbeatCheckoutSuccessUserCB = cb;
      return (LMX_STATUS.LMX_SUCCESS);
    }

    /// <summary>
    /// Setting vendor callback
    /// </summary>
    public LMX_STATUS SetOption(LMX_SETTINGS eOption, HeartbeatCheckoutFailureCallBack cb)
    {
      // Stored for HeartbeatCheckoutFailureDelegateProc; the option argument is unused and success
      // is always returned.
      m_HeartbeatCheckoutFailureUserCB = cb;
      return (LMX_STATUS.LMX_SUCCESS);
    }

    /// <summary>
    /// Setting vendor callback
    /// </summary>
    public LMX_STATUS SetOption(LMX_SETTINGS eOption, HeartbeatConnectionLostCallBack cb)
    {
      // Stored for HeartbeatConnectionLostDelegateProc; the option argument is unused and success
      // is always returned.
      m_HeartbeatConnectionLostUserCB = cb;
      return (LMX_STATUS.LMX_SUCCESS);
    }

    /// <summary>
    /// Setting vendor callback
    /// </summary>
    public LMX_STATUS SetOption(LMX_SETTINGS eOption, HostidCompareCallBack cb)
    {
      // Stored for HostidCompareDelegateProc. While this is null, that proc answers
      // LMX_NOT_IMPLEMENTED.
      m_HostidCompareUserCB = cb;
      return (LMX_STATUS.LMX_SUCCESS);
    }

    /// <summary>
    /// Setting vendor callback
    /// </summary>
    public LMX_STATUS SetOption(LMX_SETTINGS eOption, CustomHostidCallBack cb)
    {
      // Only stored; success is returned without a native call.
      m_CustomHostidUserCB = cb;
      return (LMX_STATUS.LMX_SUCCESS);
    }

    /// <summary>
    /// Setting vendor attributes
    /// </summary>
    unsafe public LMX_STATUS SetOption(LMX_SETTINGS eOption, LMX_HOSTID_TYPE eValue)
    {
      // The enum value is widened to Int64 for the native setter. The returned native status is
      // cast by numeric value to LMX_STATUS.
      _LMX_SUCCESS LmxStat = LibraryAPI.LMX_SetOption(m_LmxHandle, (_LMX_SETTINGS)eOption, (Int64)eValue);

      GC.KeepAlive(this);
      return ((LMX_STATUS)LmxStat);
    }

    /// <summary>
    /// Setting vendor attributes
    /// </summary>
    unsafe public LMX_STATUS SetOption(LMX_SETTINGS eOption, Int32 nValue)
    {
      // The Int32 is sign-extended to Int64, so -1 is passed as -1L.
      _LMX_SUCCESS LmxStat = LibraryAPI.LMX_SetOption(m_LmxHandle, (_LMX_SETTINGS)eOption, (Int64)nValue);

      GC.KeepAlive(this);
      return ((LMX_STATUS)LmxStat);
    }

    /// <summary>
    /// Return host type
    /// </summary>
    public LMX_HOST_TYPE GetHostType()
    {
      // The native host type is a global enum, converted by numeric value to the SelroVik enum of
      // the same name.
      global::LMX_HOST_TYPE HostType = LibraryAPI.LMX_GetHostType();

      GC.KeepAlive(this);
      return ((LMX_HOST_TYPE)HostType);
    }

    /// <summary>
    /// Returns LMX_NOT_IMPLEMENTED when no compare callback is set. Otherwise it copies both native
    /// host-id arrays into managed arrays and returns whatever status the user callback gives.
    /// </summary>
    unsafe private LMX_STATUS HostidCompareDelegateProc(global::LMX_KEY_HOSTID_TYPE eKeyHostidType, _LMX_HOSTID *pLicenseHostid, Int32 nLicenseHostids, _LMX_HOSTID *pSystemHostid, Int32 nSystemHostids)
    {
      if (m_HostidCompareUserCB == null)
      {
        GC.KeepAlive(this);
        return (LMX_STATUS.LMX_NOT_IMPLEMENTED);
      }

      // Both arrays are copied before the user callback runs, so the callback works only on
      // managed data and not on native memory.
      LMX_HOSTID[] LmxLicenseHostids = LMX_HELPER.ConvertHostids(pLicenseHostid, nLicenseHostids);
      LMX_HOSTID[] LmxSystemHostids = LMX_HELPER.ConvertHostids(pSystemHostid, nSystemHostids);

      LMX_STATUS LmxStat = m_HostidCompareUserCB((LMX_KEY_HOSTID_TYPE)eKeyHostidType, LmxLicenseHostids, LmxSystemHostids);

      GC.KeepAlive(this);
      return (LmxStat);
    }

    unsafe private void HeartbeatConnectionLostDelegateProc(void *pVendorData, sbyte *szHost, Int32 nPort, Int32 nFailedHeartbeats)
    {
      if (m_HeartbeatConnectionLostUserCB != null)
      {
        // The host name is copied from its null-terminated native form; the port and
        // failed-heartbeat count are passed through unchanged.
        m_HeartbeatConnectionLostUserCB(null, new String(szHost), nPort, nFailedHeartbeats);
      }
      GC.KeepAlive(this);
    }

    unsafe private void HeartbeatCheckoutFailureDelegateProc(void *pVendorData, sbyte *szFeatureName, Int32 nUsedLicCount, _LMX_SUCCESS LmxStat)
    {
      if (m_HeartbeatCheckoutFailureUserCB != null)
        m_HeartbeatCheckoutFailureUserCB(null, new String(szFeatureName), nUsedLicCount, (LMX_STATUS)LmxStat);

      GC.KeepAlive(this);
    }

    unsafe private void HeartbeatCheckoutSuccessDelegateProc(void *pVendorData, sbyte *szFeatureName, Int32 nUsedLicCount)
    {
      if (m_HeartbeatCheckoutSuccessUserCB != null)
        m_HeartbeatCheckoutSuccessUserCB(null, new String(szFeatureName), nUsedLicCount);

      GC.KeepAlive(this);
    }

    unsafe private void HeartbeatRetryFeatureDelegateProc(void *pVendorData, sbyte *szFeatureName, Int32 nUsedLicCount)
    {
      if (m_HeartbeatRetryFeatureUserCB != null)
        m_HeartbeatRetryFeatureUserCB(null, new String(szFeatureName), nUsedLicCount);

      GC.KeepAlive(this);
    }

    unsafe private void HeartbeatExitDelegateProc(void *pVendorData)
    {
      if (m_HeartbeatExitUserCB != null)
        m_HeartbeatExitUserCB(null);

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Releases the LM-X handle and the callback handles.
    /// </summary>
    /// <param name="disposing"></param>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions] 
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]bool disposing)
    {
      // The disposing flag is not consulted. Both the finalizer path and the explicit Dispose path
      // run the same Free.
      Free();
    }

    /// <summary>
    /// Dispose pattern
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // Suppresses finalization after Free has run, so the finalizer does not repeat the release.
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }

  /// <summary>
  /// Manages getting license from LM-X
  /// </summary>
  public class LmxLicense : License, IDisposable
  {
    // Objects used for licence checkouts
    private LMX m_LMX;
    /// <summary>
    /// Holds the Checkout result. It stays at its default value when the parameterless constructor
    /// is used.
    /// </summary>
    private LMX_STATUS m_LmxStat;

    // Private Attributes
    private Type m_type;
    private Object m_instance;
    private String m_strFeatureName;
    private Int32 m_nCount;

    /// <summary>
    /// Requires the licensed type to have non-public instance fields strFeatureName, nMajorVer,
    /// nMinorVer and nCount. Their values are read from the given instance and used for the
    /// checkout.
    /// </summary>
    public LmxLicense(Type type, Object instance)
    {
      m_type = type;
      m_instance = instance;
      m_LMX = new LMX();

      FieldInfo fldfeatureinfo = type.GetField("strFeatureName", BindingFlags.Instance | BindingFlags.NonPublic);
      FieldInfo fldmajorver = type.GetField("nMajorVer", BindingFlags.Instance | BindingFlags.NonPublic);
      FieldInfo fldminorver = type.GetField("nMinorVer", BindingFlags.Instance | BindingFlags.NonPublic);
      FieldInfo fldcount = type.GetField("nCount", BindingFlags.Instance | BindingFlags.NonPublic);

      // If any of the four fields is missing, LicenseException is thrown before Init or Checkout
      // is called.
      if (fldfeatureinfo != null && fldmajorver != null && fldminorver != null && fldcount != null)
      {
        m_strFeatureName = (String)fldfeatureinfo.GetValue(instance);
        // Unboxing to Int32 succeeds only if the field is exactly an int; any other field type
        // throws InvalidCastException.
        m_nCount = (Int32)fldcount.GetValue(instance);

        // Checkout license
        m_LMX.Init();
        // Init comes before Checkout. The checkout status is stored rather than thrown, so
        // LmxLicenseProvider can inspect it. The name and count kept here are the ones Checkin
        // uses later.
        m_LmxStat = m_LMX.Checkout(m_strFeatureName, (Int32)fldmajorver.GetValue(instance), (Int32)fldminorver.GetValue(instance), m_nCount);
        GC.KeepAlive(this);
      }
      else
      {
        throw new LicenseException(m_type, m_instance, "Unable to get fields' values!");
      }
    }

    /// <summary>
    /// Leaves the LMX object null, so Dispose performs no checkin or free.
    /// </summary>
    public LmxLicense()
    {
    }

    ~LmxLicense()
    {
      // Runs the same checkin and free as an explicit Dispose when the object is finalized
      // undisposed.
      Dispose(false);
    }

    /** provide license key string for this object */
    public override String LicenseKey
    {
      get
      {
        // Fixed text returned for every instance.
        return ("Licensed using LM-X");
      }
    }

    public LMX_STATUS LmxStat
    {
      get { return m_LmxStat; }
    }

    /// <summary>
    /// Checks the license in and releases the LM-X object.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions] 
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]bool disposing)
    {
      // Checkin uses the feature name and count saved by the constructor, then Free releases the
      // native handle and callback handles. This runs whatever the disposing flag and the checkout
      // status are.
      if (m_LMX != null)
      {
        m_LMX.Checkin(m_strFeatureName, m_nCount);

        // Release LM-X object
        m_LMX.Free();
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Dispose implementation
    /// </summary>
    public sealed override void Dispose()
    {
      // Sealed, so subclasses extend cleanup through the virtual Dispose(bool) instead.
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }

  /// <summary>
  /// LmxLicenseProvider
  /// Checks out the license, returns null when the checkout fails
  /// </summary>
  public class LmxLicenseProvider : LicenseProvider
  {
    public override License GetLicense(LicenseContext context, Type type, Object instance, [MarshalAs(UnmanagedType.U1)]bool allowExceptions)
    {
      // Building the license performs the checkout at once. A LicenseException from missing fields
      // passes straight out of this method.
      LmxLicense _lmxLicense = new LmxLicense(type, instance);

      // allowExceptions is not consulted; any non-success status simply yields null.
      if (_lmxLicense.LmxStat != LMX_STATUS.LMX_SUCCESS)
      {
        return (null);
      }
      return (_lmxLicense);
    }
  }
}
