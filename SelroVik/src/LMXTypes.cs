/*
 * Declares the licence library's status codes, settings, host id kinds, licence and host types,
 * and the host id record. Status and settings each come twice: the underscore-named enums carry
 * the library's values, and the plain ones are what LMX returns. Every member has the same number
 * in both, so LMX's cast from _LMX_SUCCESS to LMX_STATUS keeps the meaning.
 */
namespace SelroVik
{
  using System;

  public enum LMX_STATUS
  {
    /// <summary>
    /// 0 is success and every other value an error code, so comparing with LMX_SUCCESS alone tells
    /// whether a call worked.
    /// </summary>
    LMX_SUCCESS = 0,
    LMX_UNKNOWN_ERROR = 1,
    LMX_NOT_INITIALIZED = 2,
    LMX_INVALID_PARAMETER = 3,
    LMX_LICENSE_NOT_FOUND = 4,
    LMX_NO_NETWORK = 5,
    LMX_FEATURE_NOT_FOUND = 6,
    LMX_NOT_IMPLEMENTED = 7,
  }

  /// <summary>The status values as the native library gives them.</summary>
  public enum _LMX_SUCCESS
  {
    LMX_SUCCESS = 0,
    LMX_UNKNOWN_ERROR = 1,
    LMX_NOT_INITIALIZED = 2,
    LMX_INVALID_PARAMETER = 3,
    LMX_LICENSE_NOT_FOUND = 4,
    LMX_NO_NETWORK = 5,
    LMX_FEATURE_NOT_FOUND = 6,
    LMX_NOT_IMPLEMENTED = 7,
  }

  public enum LMX_SETTINGS
  {
    /// <summary>
    /// Numbered from 1 by implicit increments, so LMX_OPT_LICENSE_PATH is 8 and
    /// LMX_OPT_HOSTID_DISABLED is 10; reordering the members would change the numbers passed on.
    /// </summary>
    LMX_OPT_CUSTOM_HOSTID_FUNCTION = 1,
    LMX_OPT_HOSTID_COMPARE_FUNCTION,
    LMX_OPT_HEARTBEAT_CONNECTION_LOST_FUNCTION,
    LMX_OPT_HEARTBEAT_CHECKOUT_FAILURE_FUNCTION,
    LMX_OPT_HEARTBEAT_CHECKOUT_SUCCESS_FUNCTION,
    LMX_OPT_HEARTBEAT_RETRY_FEATURE_FUNCTION,
    LMX_OPT_HEARTBEAT_EXIT_FUNCTION,
    LMX_OPT_LICENSE_PATH,
    LMX_OPT_HOSTID_ENABLED,
    LMX_OPT_HOSTID_DISABLED,
  }

  /// <summary>The settings as the native library numbers them.</summary>
  public enum _LMX_SETTINGS
  {
    LMX_OPT_CUSTOM_HOSTID_FUNCTION = 1,
    LMX_OPT_HOSTID_COMPARE_FUNCTION,
    LMX_OPT_HEARTBEAT_CONNECTION_LOST_FUNCTION,
    LMX_OPT_HEARTBEAT_CHECKOUT_FAILURE_FUNCTION,
    LMX_OPT_HEARTBEAT_CHECKOUT_SUCCESS_FUNCTION,
    LMX_OPT_HEARTBEAT_RETRY_FEATURE_FUNCTION,
    LMX_OPT_HEARTBEAT_EXIT_FUNCTION,
    LMX_OPT_LICENSE_PATH,
    LMX_OPT_HOSTID_ENABLED,
    LMX_OPT_HOSTID_DISABLED,
  }

  public enum LMX_HOSTID_TYPE
  {
    /// <summary>
    /// Ethernet is 1 and the rest follow in order, up to LMX_HOSTID_CUSTOM at 5.
    /// </summary>
    LMX_HOSTID_ETHERNET = 1,
    LMX_HOSTID_USERNAME,
    LMX_HOSTID_HOSTNAME,
    LMX_HOSTID_IPADDRESS,
    LMX_HOSTID_CUSTOM,
  }

  public enum LMX_LICENSE_TYPE
  {
    LMX_TYPE_LOCAL = 0,
    LMX_TYPE_NETWORK = 1,
    LMX_TYPE_BORROW = 2,
    LMX_TYPE_GRACE = 3,
    LMX_TYPE_TRIAL = 4,
  }

  public enum LMX_KEY_HOSTID_TYPE
  {
    LMX_CLIENT_HOSTID = 0,
    LMX_SERVER_HOSTID = 1,
  }

  public enum LMX_HOST_TYPE
  {
    LMX_HOST_PHYSICAL = 0,
    LMX_HOST_VIRTUAL = 1,
  }

  /// <summary>A host id as the native library fills it.</summary>
  public unsafe struct _LMX_HOSTID
  {
    /// <summary>
    /// The type is held as a plain int, not as LMX_HOSTID_TYPE, so it needs a cast to be compared
    /// with that enum.
    /// </summary>
    public int eHostidType;
    /// <summary>
    /// The two inline 256-byte buffers make the struct 516 bytes, so an array of these is stepped
    /// through in 516-byte strides.
    /// </summary>
    public fixed sbyte szDescription[256];
    public fixed sbyte szValue[256];
  }
}

/// <summary>The native library's key host id type.</summary>
public enum LMX_KEY_HOSTID_TYPE
{
  /// <summary>
  /// Same names and values as SelroVik.LMX_KEY_HOSTID_TYPE, but a separate type in the global
  /// namespace, so moving a value between the two needs a cast; the same holds for LMX_HOST_TYPE
  /// below.
  /// </summary>
  LMX_CLIENT_HOSTID = 0,
  LMX_SERVER_HOSTID = 1,
}

/// <summary>The native library's host type.</summary>
public enum LMX_HOST_TYPE
{
  LMX_HOST_PHYSICAL = 0,
  LMX_HOST_VIRTUAL = 1,
}
