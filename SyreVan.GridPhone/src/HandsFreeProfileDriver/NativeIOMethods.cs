/*
 * The Windows kernel calls used for overlapped reads and writes on the hands-free driver's handle
 * and for its event handles.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    internal static class NativeIOMethods
    {
        /// <summary>
        /// The INFINITE timeout for WaitForMultipleObjects: the wait returns only when a handle is
        /// signalled.
        /// </summary>
        internal const uint Infinite = 0xFFFFFFFF;

        /// <summary>
        /// With manualReset true, the event stays signalled after a wait until it is reset.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern IntPtr CreateEvent(IntPtr eventAttributes, bool manualReset, bool initialState, string name);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// With waitAll false, the result is WAIT_OBJECT_0 plus the index of the signalled handle,
        /// so 0 means the first handle in the array.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint WaitForMultipleObjects(uint count, IntPtr[] handles, bool waitAll, uint milliseconds);

        /// <summary>
        /// On an overlapped handle, false with last error ERROR_IO_PENDING means the I/O is still
        /// running. GetOverlappedResult later collects its byte count.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool ReadFile(IntPtr file, byte[] buffer, uint numberOfBytesToRead, out uint numberOfBytesRead, ref NativeOverlapped overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool WriteFile(IntPtr file, byte[] buffer, uint numberOfBytesToWrite, out uint numberOfBytesWritten, ref NativeOverlapped overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetOverlappedResult(IntPtr file, ref NativeOverlapped overlapped, out uint numberOfBytesTransferred, bool wait);

        /// <summary>
        /// Win32Exception supplies the system message for the code, for example "The handle is
        /// invalid. (6)".
        /// </summary>
        internal static string GetErrorString(int error) => $"{new Win32Exception(error).Message} ({error})";
    }
}
