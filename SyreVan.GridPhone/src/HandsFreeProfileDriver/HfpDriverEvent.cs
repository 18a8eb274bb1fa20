/*
 * Wraps a Win32 auto-reset event created unsignalled, together with a callback to run when it is
 * signalled; the handle is closed on dispose. CheckForEvents polls a set of these events without
 * blocking and runs at most one handler per call.
 */
using System;
using System.Linq;
using SyreVan.ComponentModel;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public class HfpDriverEvent : DisposableBase
    {
        private readonly IntPtr _handle;
        private readonly Action _eventHandler;

        public ulong FunctionPointer64bit => (ulong) _handle.ToInt64();

        public HfpDriverEvent(Action eventHandler)
        {
            _eventHandler = eventHandler;
            _handle = NativeIOMethods.CreateEvent(IntPtr.Zero, false, false, null);

            AddDisposeAction(() =>
            {
                NativeIOMethods.CloseHandle(_handle);
            });
        }

        public static bool CheckForEvents(HfpDriverEvent[] nativeEvents)
        {
            const uint nonBlocking = 0;
            var result = NativeIOMethods.WaitForMultipleObjects(
                (uint)nativeEvents.Length,
                nativeEvents.Select(e => e._handle).ToArray(),
                false,
                nonBlocking);

            // The result is the index of the lowest signalled event. The wait resets that
            // auto-reset event and only its handler runs, so other signalled events are picked up
            // on later calls.
            if (result >= 0 && result < nativeEvents.Length)
            {
                nativeEvents[result]._eventHandler?.Invoke();
                return true;
            }

            const uint wait_failed = unchecked((uint) -1);
            if (result == wait_failed)
            {
                Logger.Instance.Error($"Failed to wait for sco events - {System.Runtime.InteropServices.Marshal.GetLastWin32Error()}");
            }

            // A timeout, meaning nothing was signalled, also ends here and returns false without
            // logging.
            return false;
        }
    }
}
