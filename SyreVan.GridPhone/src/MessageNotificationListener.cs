/*
 * Receives message event reports pushed by the phone and raises them as .NET events. The
 * constructor starts an ObexServer that advertises the notification service record, subscribes to
 * its RequestReceived event, and then asks the MessageAccessConnection to register for
 * notifications, keeping that task. Each incoming PUT body is deserialised as an
 * ObexMAPEventReport and raised through MessageNotification. ConnectionStatus combines the
 * registration task with the server's own status, and SendDisconnectionRequest unregisters. The
 * server and the event subscription are registered with DisposableBase, so disposal releases both.
 */
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using SyreVan.ComponentModel;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;
using static SyreVan.GridPhone.ObexFramework.ObexHeaderIdentifiers;

namespace SyreVan.GridPhone
{
    public class MessageEventArgs : EventArgs
    {
        public string MessageHandle { get; }

        public MessageEvent MessageEvent { get; }

        /// <summary>
        /// A null mapEvent yields a null handle and MessageEvent.Unknown rather than throwing.
        /// </summary>
        public MessageEventArgs(ObexMAPEvent mapEvent)
        {
            MessageHandle = mapEvent?.Handle;
            MessageEvent = mapEvent?.GetEventType() ?? MessageEvent.Unknown;
        }
    }

    public sealed class MessageNotificationListener : DisposableBase, Framework.IGridPhoneConnection
    {
        public event EventHandler<MessageEventArgs> MessageNotification;

        /// <summary>
        /// Returns false when there is no server; otherwise it passes on the server's result for
        /// this processing step.
        /// </summary>
        public bool DoProcessing(CancellationToken token) => _obexServer?.DoProcessing(token) ?? false;

        public MessageNotificationListener(MessageAccessConnection messageAccessConnection, BluetoothAddress address, CancellationToken token)
        {
            _messgeAccessConnection = messageAccessConnection;

            // The handler is attached before the registration request is sent, so any report that
            // follows registration already finds it in place.
            _obexServer = AddDisposable(new ObexServer(
                address, _messageNotificationTargetService, BluetoothService.MessageNotificationServer,
                MAP.CreateMessageNotificationServiceRecord(), token));
            AddDisposableEventHandler<ObexRequestEvent>(h => _obexServer.RequestReceived += h, h => _obexServer.RequestReceived -= h, OnRequestReceived);
            _notificationRegistration = _messgeAccessConnection.SendNotificationRegistration(true, token);
        }

        /// <summary>
        /// While registration is pending, this reports Connecting if the access connection is up
        /// and Disconnected otherwise. Once the task is done, a cancelled, faulted or false
        /// registration means Disconnected; otherwise the server's status is returned. The
        /// cancelled and faulted checks come first because reading Result on such a task throws.
        /// </summary>
        public Framework.GridPhoneStatus ConnectionStatus
        {
            get
            {
                if (!_notificationRegistration.IsCompleted)
                {
                    if (_messgeAccessConnection.ConnectionStatus == Framework.GridPhoneStatus.Connected)
                        return Framework.GridPhoneStatus.Connecting;
                    return Framework.GridPhoneStatus.Disconnected;
                }

                if (_notificationRegistration.IsCanceled || _notificationRegistration.Status == TaskStatus.Faulted || !_notificationRegistration.Result)
                    return Framework.GridPhoneStatus.Disconnected;

                return _obexServer.ConnectionStatus;
            }
        }

        /// <summary>
        /// Only Put and PutAlternative are handled. A body that fails to deserialise still raises
        /// the event, with an Unknown type and a null handle, and counts as handled; any other
        /// operation is only logged as a warning.
        /// </summary>
        private void OnRequestReceived(object sender, ObexServiceRequestEventArgs e)
        {
            switch (e.Request.Operation)
            {
                case ObexOperationCode.PutAlternative:
                case ObexOperationCode.Put:
                    var data = e.Request.DeserialiseBody<ObexMAPEventReport>();
                    var eventArgs = new MessageEventArgs(data?.Event);

                    Logger.Instance.Trace($"Message notification event - {eventArgs.MessageEvent} for {eventArgs.MessageHandle}");
                    MessageNotification?.Invoke(this, eventArgs);
                    e.Handled = true;
                    break;
            }

            if (!e.Handled)
                Logger.Instance.Warn($"Unhandled obex server message notification recieved - Operation:{e.Request.Operation}");
        }

        /// <summary>
        /// Unregistration is sent with no cancellation token, and a false result is only logged,
        /// never thrown.
        /// </summary>
        public async Task SendDisconnectionRequest()
        {
            if (!await _messgeAccessConnection.SendNotificationRegistration(false, CancellationToken.None))
                Logger.Instance.Warn($"MessageNotificationListener did not unregister on disconnection");
        }

        private readonly MessageAccessConnection _messgeAccessConnection;
        private static readonly Guid _messageNotificationTargetService = new Guid("bb582b41-420c-11db-b0de-0800200c9a66");
        private readonly Task<bool> _notificationRegistration;
        private readonly ObexServer _obexServer;
    }
}
