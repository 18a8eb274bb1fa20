/*
 * Moves one direction of audio between the hands-free driver handle and a local audio device on a
 * dedicated thread. The constructor starts a highest-priority background thread that calls
 * Initilization and then loops. When no overlapped operation is outstanding, the loop asks the
 * subclass to start a read or write; otherwise it waits for the outstanding buffer and collects
 * its result with GetOverlappedResult. Every successful transfer is handed to OnIoCompleted with
 * the current buffer. Disposing cancels the token, which ends the loop. The thread then disposes
 * the buffers and calls OnThreadExitCleanup.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.GridPhone.Utils;
using SyreVan.Logging;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public abstract class HfpAudioBase : DisposableBase
    {
        /// <summary>
        /// Null when no audio device was requested or none matched; each subclass decides what that
        /// means.
        /// </summary>
        protected readonly int? _deviceId;
        protected readonly string _typeName;
        
        protected readonly IntPtr _hfpDriverHandle;
        protected readonly LogSaturationThwarter _logging;
        protected readonly CancellationTokenSource _cancellationTokenSource;

        protected abstract void Initilization();
        protected abstract void OnThreadExitCleanup();
        protected abstract bool ReadWriteOverlapped(NativeOverlappingAudioBuffers buffers, out uint bytesTransfered, out bool overlapped, CancellationToken token);
        protected abstract void OnIoCompleted(byte[] buffer, uint bytesTransfered);
        protected abstract int OverlappingAudioBufferCount { get; }

        public HfpAudioBase(IntPtr hfpDriverHandle, int? deviceId = null)
        {
            _deviceId = deviceId;
            _typeName = this.GetType().Name;
            _hfpDriverHandle = hfpDriverHandle;
            _logging = AddDisposable(new LogSaturationThwarter());
            _cancellationTokenSource = AddDisposable(new CancellationTokenSource());
            // Cancelling on dispose is what makes the I/O thread leave its loop.
            AddDisposeAction(_cancellationTokenSource.Cancel);

            var readWriteThread = new Thread(ReadWriteThreadBody)
            {
                Name = _typeName,
                Priority = ThreadPriority.Highest,
                IsBackground = true
            };
            readWriteThread.Start();
        }

        private void ReadWriteThreadBody()
        {
            Logger.Instance.Trace("Starting " + _typeName + " thread");
            var success = false;
            uint bytesTransfered = 0;
            // Buffers belong to this thread and are disposed in the finally block, however the
            // loop ends.
            var audioBuffers = new NativeOverlappingAudioBuffers(OverlappingAudioBufferCount);

            try
            {
                Initilization();

                var cancellationToken = _cancellationTokenSource.Token;
                while (!cancellationToken.IsCancellationRequested)
                {
                    if (!audioBuffers.IsOverlapped)
                    {
                        success = ReadWriteOverlapped(audioBuffers, out bytesTransfered, out var overlappedIo, cancellationToken);
                        // False with overlappedIo set means the request is pending in the driver,
                        // and NextBuffer is called on the buffer set. A false result without
                        // pending I/O simply retries on the next pass.
                        if (!success && overlappedIo)
                        {
                            audioBuffers.NextBuffer();
                        }
                    }
                    else
                    {
                        // A false wait result ends the thread through the general exception
                        // handler below.
                        if (!audioBuffers.WaitForBufferReady(cancellationToken, out var waitResult))
                        {
                            throw new Exception($"{_typeName} Waiting for buffer event returned {waitResult}");
                        }
                        
                        // The final false makes this call non-blocking; the wait above has already
                        // reported the buffer as ready.
                        success = NativeIOMethods.GetOverlappedResult(_hfpDriverHandle, ref audioBuffers.Overlaps[audioBuffers.Index], out bytesTransfered, false);
                        if (!success)
                        {
                            // Invalid-handle and device-not-connected errors throw and end the
                            // thread; any other error is logged and the loop continues.
                            ProcessLastWin32Error(_typeName + ".GetOverlappedResult");
                        }
                    }

                    if (success)
                    {
                        OnIoCompleted(audioBuffers.Buffer, bytesTransfered);
                    }
                }
            }
            catch (NativeIoErrorException e)
            {
                // Raised by ProcessLastWin32Error for a lost handle or a disconnected device.
                Logger.Instance.Warn(_typeName + " NativeIo - " + e.Msg);
            }
            catch (OperationCanceledException)
            {
                Logger.Instance.Trace(_typeName + " cancelled");
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"{_typeName} thread exception - {e}");
            }
            finally
            {
                try
                {
                    audioBuffers.Dispose();
                    OnThreadExitCleanup();
                }
                catch (Exception e)
                {
                    Logger.Instance.Error($"{_typeName} error on thread exit - {e}, NAudioError={(e as NAudio.MmException)?.Result}");
                    // Dispose methods can throw - NAudio:MmException
                }
            }
            


            Logger.Instance.Trace("Exiting " + _typeName + " thread");
        }

        internal bool ProcessLastWin32Error(string caller)
        {
            return ProcessLastWin32Error(out _, caller);
        }

        /// <summary>
        /// Never returns true. Pending I/O returns false with overlappedIo set, error 0 returns
        /// false, and only the two fatal codes throw. Callers can therefore return its result
        /// directly as a failed or pending operation.
        /// </summary>
        internal bool ProcessLastWin32Error(out bool overlappedIo, string caller = null)
        {
            var error = Marshal.GetLastWin32Error();
            overlappedIo = false;
            switch (error)
            {
                case 6:    // ERROR_INVALID_HANDLE - handle no longer valid, abort
                case 1167: // ERROR_DEVICE_NOT_CONNECTED
                    throw new NativeIoErrorException(caller + " failed with " + NativeIOMethods.GetErrorString(error));

                case 997: // ERROR_IO_PENDING - async ready to call get get overlapped result
                    overlappedIo = true;
                    return false;
                case 0:    // IoDone - nothing to do
                    return false;

                default:
                    _logging.Trace($"{caller} failed with unexpected win32 error - {error}");
                    return false;
            }
        }

        /// <summary>
        /// A null name means no preference and yields null. Otherwise it returns the first index
        /// whose device name matches, ignoring case: devices "Speakers" and "Headset" with
        /// "headset" give 1. No match makes First throw, which is logged and yields null, as does
        /// any failure while listing devices.
        /// </summary>
        protected static int? GetAudioDeviceId(string preferedAudioDevice, Func<int> deviceCount, Func<int, string> getDeviceName)
        {
            try
            {
                return preferedAudioDevice == null ? null : (int?)Enumerable
                    .Range(0, deviceCount())
                    .First(id => string.Compare(getDeviceName(id), preferedAudioDevice, true) == 0);
            }
            catch (Exception e)
            {
                Logger.Instance.Warn($"Failed to find audio device {preferedAudioDevice} - {e}");
                return null;
            }
        }
    }
}
