using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.Util
{
    /// <summary>
    /// Calls into a native library that may not be installed: the library is loaded on first use, and each
    /// function is looked up by the name of its delegate type. While disabled, or when the library or the
    /// function is missing, no function is handed out.
    /// </summary>
    internal class CustomPInvokeManager
    {
        private readonly string _dllName;
        private readonly ConcurrentDictionary<string, Delegate> _functions = new ConcurrentDictionary<string, Delegate>();
        private readonly object _loadLock = new object();
        private IntPtr _library;
        private bool _loadAttempted;

        /// <param name="dllName">The library's file name.</param>
        /// <param name="loadNow">Whether to load the library now rather than on first use.</param>
        public CustomPInvokeManager(string dllName, bool loadNow)
        {
            _dllName = dllName;
            if (loadNow)
            {
                EnsureLibraryLoadedOnce();
            }
        }

        /// <summary>While false no function is handed out; a disabled library can be loaded again once enabled.</summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                lock (_loadLock)
                {
                    _isEnabled = value;
                    if (value && _library == IntPtr.Zero)
                    {
                        _loadAttempted = false;
                    }
                }
            }
        }

        private bool _isEnabled = true;

        /// <summary>Loads the library unless a load was tried before; true when it is loaded.</summary>
        public bool EnsureLibraryLoadedOnce()
        {
            lock (_loadLock)
            {
                if (!_loadAttempted)
                {
                    _loadAttempted = true;
                    if (!NativeLibrary.TryLoad(_dllName, typeof(CustomPInvokeManager).Assembly, null, out _library))
                    {
                        Logger.Instance.Info($"Native library {_dllName} is not installed");
                    }
                }
                return _library != IntPtr.Zero;
            }
        }

        /// <summary>The native function named <paramref name="name"/>, or after the delegate type; null when it can't be had.</summary>
        public TDelegate GetNativeFunction<TDelegate>(string name = null) where TDelegate : Delegate
        {
            if (!IsEnabled || !EnsureLibraryLoadedOnce())
            {
                return null;
            }
            name ??= typeof(TDelegate).Name;
            var function = _functions.GetOrAdd(name + ":" + typeof(TDelegate).FullName, _ =>
                NativeLibrary.TryGetExport(_library, name, out var address)
                    ? Marshal.GetDelegateForFunctionPointer(address, typeof(TDelegate))
                    : null);
            if (function == null)
            {
                Logger.Instance.Error($"Native function {name} not found in {_dllName}");
            }
            return (TDelegate)function;
        }
    }
}
