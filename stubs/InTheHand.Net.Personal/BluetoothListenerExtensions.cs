/*
 * Stands in for the 32feet.NET 3.x listener members Start(backlog) and the Begin/End pair for
 * accepting a client: 4.2.5 starts without a backlog and accepts through a task, which is handed
 * back as the IAsyncResult.
 */
using System;
using System.Threading.Tasks;

namespace InTheHand.Net.Sockets
{
    public static class BluetoothListenerExtensions
    {
        public static void Start(this BluetoothListener listener, int backlog) => listener.Start();

        public static IAsyncResult BeginAcceptBluetoothClient(this BluetoothListener listener, AsyncCallback callback, object state)
        {
            var accept = listener.AcceptBluetoothClientAsync();
            var result = new TaskCompletionSource<BluetoothClient>(state);
            accept.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    result.SetException(t.Exception.InnerExceptions);
                else if (t.IsCanceled)
                    result.SetCanceled();
                else
                    result.SetResult(t.Result);
                callback?.Invoke(result.Task);
            }, TaskScheduler.Default);
            return result.Task;
        }

        public static BluetoothClient EndAcceptBluetoothClient(this BluetoothListener listener, IAsyncResult asyncResult) =>
            ((Task<BluetoothClient>)asyncResult).GetAwaiter().GetResult();
    }
}
