/*
 * Stand-in for the LM-X licence-manager library that LMX's LibraryAPI calls; the vendor's library,
 * its licence files and licence server can't be had. Like a licence server that holds no licence
 * for this program, it refuses every checkout (no licence found for the feature); a checkin of a
 * feature never checked out is refused too. Each handle remembers the last status, for its error
 * message.
 */
namespace SelroVik
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  internal static unsafe class LibraryAPI
  {
    private static readonly Dictionary<_LMX_SUCCESS, IntPtr> _messages = new Dictionary<_LMX_SUCCESS, IntPtr>();

    private static readonly Dictionary<_LMX_SUCCESS, string> _texts = new Dictionary<_LMX_SUCCESS, string>
    {
      { _LMX_SUCCESS.LMX_SUCCESS, "Success" },
      { _LMX_SUCCESS.LMX_UNKNOWN_ERROR, "Unknown error" },
      { _LMX_SUCCESS.LMX_NOT_INITIALIZED, "LM-X is not initialized" },
      { _LMX_SUCCESS.LMX_INVALID_PARAMETER, "Invalid parameter" },
      { _LMX_SUCCESS.LMX_LICENSE_NOT_FOUND, "No license found for the feature" },
      { _LMX_SUCCESS.LMX_NO_NETWORK, "No license server could be reached" },
      { _LMX_SUCCESS.LMX_FEATURE_NOT_FOUND, "The feature is not checked out" },
      { _LMX_SUCCESS.LMX_NOT_IMPLEMENTED, "Not implemented" },
    };

    private static _LMX_SUCCESS Fail(void *handle, _LMX_SUCCESS status)
    {
      if (handle != null)
        *(int *)handle = (int)status;
      return status;
    }

    public static _LMX_SUCCESS LMX_Init(void **handle)
    {
      if (handle == null)
        return _LMX_SUCCESS.LMX_INVALID_PARAMETER;
      *handle = (void *)Marshal.AllocHGlobal(sizeof(int));
      return Fail(*handle, _LMX_SUCCESS.LMX_SUCCESS);
    }

    public static _LMX_SUCCESS LMX_Checkout(void *handle, string featureName, int majorVersion, int minorVersion, int count)
    {
      if (handle == null)
        return _LMX_SUCCESS.LMX_NOT_INITIALIZED;
      if (string.IsNullOrEmpty(featureName) || count < 1)
        return Fail(handle, _LMX_SUCCESS.LMX_INVALID_PARAMETER);
      // No licence is held here for any feature
      return Fail(handle, _LMX_SUCCESS.LMX_LICENSE_NOT_FOUND);
    }

    public static _LMX_SUCCESS LMX_Checkin(void *handle, string featureName, int count)
    {
      if (handle == null)
        return _LMX_SUCCESS.LMX_NOT_INITIALIZED;
      return Fail(handle, _LMX_SUCCESS.LMX_FEATURE_NOT_FOUND);
    }

    public static void LMX_Free(void *handle)
    {
      if (handle != null)
        Marshal.FreeHGlobal((IntPtr)handle);
    }

    public static sbyte *LMX_GetErrorMessageSimple(_LMX_SUCCESS status)
    {
      lock (_messages)
      {
        if (!_messages.TryGetValue(status, out var message))
          _messages[status] = message = Marshal.StringToHGlobalAnsi(_texts.TryGetValue(status, out var text) ? text : "Unknown error");
        return (sbyte *)message;
      }
    }

    public static sbyte *LMX_GetErrorMessage(void *handle)
    {
      return LMX_GetErrorMessageSimple(handle == null ? _LMX_SUCCESS.LMX_NOT_INITIALIZED : (_LMX_SUCCESS)(*(int *)handle));
    }

    public static int LMX_GetVersion()
    {
      return 0;
    }

    public static _LMX_SUCCESS LMX_SetOption(void *handle, _LMX_SETTINGS option, long value)
    {
      if (handle == null)
        return _LMX_SUCCESS.LMX_NOT_INITIALIZED;
      return Fail(handle, _LMX_SUCCESS.LMX_SUCCESS);
    }

    public static global::LMX_HOST_TYPE LMX_GetHostType()
    {
      return global::LMX_HOST_TYPE.LMX_HOST_PHYSICAL;
    }
  }
}
