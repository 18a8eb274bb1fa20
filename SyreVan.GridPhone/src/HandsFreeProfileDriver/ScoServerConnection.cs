/*
 * Stand-in for the SCO audio server of the hands-free profile kernel driver ("HfpDriver"): the
 * driver, its device interface and its I/O control codes are not on this machine, so no call
 * audio link is ever made. The connection reports itself disconnected, which the controller
 * treats like a driver that is not installed (the audio service stays missing and is retried by
 * its back-off rules), and voice data sent into a call is dropped.
 */
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using SyreVan.ComponentModel;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public sealed class ScoServerConnection : DisposableBase, IGridPhoneConnection
    {
        public ScoServerConnection(BluetoothAddress address, IGridPhoneSettings settings)
        {
            Logger.Instance.Trace($"No hands-free audio driver, no call audio for {address}");
        }

        public GridPhoneStatus ConnectionStatus => GridPhoneStatus.Disconnected;

        public bool DoProcessing(CancellationToken token) => false;

        public Task SendDisconnectionRequest() => Task.CompletedTask;

        public void SendData(PhoneAudioData data)
        {
            Logger.Instance.Warn("No hands-free audio link, voice data not sent to the phone");
        }
    }
}
