/*
 * Carries one connect request: the target address, a cancellation source and a semaphore. For
 * single-attempt requests, the semaphore lets a caller await the first reported outcome. SetResult
 * records only that first result, and only while not cancelled. WaitTask awaits it or
 * cancellation. Disposing cancels the source, which wakes any waiter and makes WaitTask return
 * false.
 */
using InTheHand.Net;
using SyreVan.ComponentModel;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.Framework
{
    internal class GridPhoneConnectionToken : DisposableBase
    {
        private bool _connected = false;
        private BluetoothAddress? _address { get; }
        private readonly SemaphoreSlim _completed;
        private readonly CancellationTokenSource _cancellationTokenSource;

        internal bool FailedToPair { get; set; } = false;

        internal bool? HasIOSMessagingService { get; set; }

        /// <summary>
        /// After pairing fails, this reads as null while the stored address is kept.
        /// </summary>
        internal BluetoothAddress? Address => FailedToPair ? null : _address;

        internal bool SingleConnectionAttempt { get; private set; }

        internal CancellationToken CancellationToken
            => _cancellationTokenSource.IsCancellationRequested ? new CancellationToken(true) : _cancellationTokenSource.Token;

        internal GridPhoneConnectionToken(BluetoothAddress? address, bool singleConnectionAttempt)
        {
            _address = address;
            SingleConnectionAttempt = singleConnectionAttempt;
            _completed = AddDisposable(new SemaphoreSlim(0, 1));
            _cancellationTokenSource = AddDisposable(new CancellationTokenSource());
            AddDisposeAction(_cancellationTokenSource.Cancel);
        }

        internal void SetResult(bool connected)
        {
            if (!_cancellationTokenSource.IsCancellationRequested && SingleConnectionAttempt && _completed.CurrentCount == 0)
            {
                // Clearing the flag makes every later SetResult a no-op, and WaitTask then returns
                // the stored result without waiting.
                SingleConnectionAttempt = false;
                _connected = connected;
                _completed.Release();
            }
        }

        internal async Task<bool> WaitTask()
        {
            try
            {
                if (SingleConnectionAttempt)
                    await _completed.WaitAsync(_cancellationTokenSource.Token);
                return _connected;
            }
            catch (Exception) { }
            return false;
        }
    }
}
