/*
 * Wraps an OBEX client bound to the phone's message access service and turns SMS tasks into MAP
 * requests: sending a text, marking one read, listing folders, fetching one message body and
 * switching event notifications. Each method builds a request with the client's connection id,
 * queues it through SendRequest and awaits the response, which only comes as DoProcessing is
 * called to drive the client's queue. Sending, listing and fetching pass the telecom\msg path, so
 * the client first steps into that folder. Status, keep-alive and disconnection pass straight
 * through to the client.
 */
using SyreVan.ComponentModel;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.Utils;
using SyreVan.GridPhone.VCard;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.ObexFramework
{
    public class MessageAccessConnection : DisposableBase, IGridPhoneConnection, IPreservedConnection
    {
        /// <summary>
        /// Target service id handed to ObexClient, which puts it in the connect request it queues
        /// on construction.
        /// </summary>
        private static readonly Guid _messageAccessTargetService = new("bb582b40-420c-11db-b0de-0800200c9a66");
        /// <summary>
        /// Default listing mask: who sent or received each message and when, plus its type, read
        /// and sent flags.
        /// </summary>
        private const MAMask _requiredMessageParameters = MAMask.datetime | MAMask.sender_name | MAMask.sender_addressing | MAMask.recipient_name | MAMask.recipient_addressing | MAMask.type | MAMask.read | MAMask.sent;
        /// <summary>
        /// Smaller mask for whole-folder status scans, leaving out names, addresses and time.
        /// </summary>
        private const MAMask _statusOnlyMessageParameters = MAMask.type | MAMask.read | MAMask.sent;
        /// <summary>
        /// Path the client walks to from root, one SetPath per segment, before a request that names
        /// it.
        /// </summary>
        private const string _phoneMsgDirectory = @"telecom\msg";

        private readonly ObexClient _obexConnection;

        public MessageAccessConnection(IBluetoothConnection connection, CancellationToken token)
        {
            // Building the client starts the transport connect and queues the OBEX connect at
            // once; it is disposed with this object.
            _obexConnection = AddDisposable(new ObexClient(connection, _messageAccessTargetService, token));
        }

        public GridPhoneStatus ConnectionStatus => _obexConnection.ConnectionStatus;

        public bool DoProcessing(CancellationToken token) => _obexConnection.DoProcessing(token);

        public async Task SendDisconnectionRequest() => await _obexConnection.SendDisconnectionRequest();

        public void KeepAlive() => _obexConnection.KeepAlive();

        /// <summary>
        /// Waits for a pending connect by polling every 500 ms until the status leaves Connecting,
        /// the token is cancelled or the connection timeout passes. It then sends anyway, so a link
        /// that is still not connected gets the client's NotConnected response and this returns
        /// false. Turning off uses the shorter disconnection timeout.
        /// </summary>
        public async Task<bool> SendNotificationRegistration(bool turnOn, CancellationToken token)
        {
            var timeout = TimerService.Now.Add(ObexProtocol.DefaultObexConnectionTimeout);
            while (ConnectionStatus == GridPhoneStatus.Connecting && !token.IsCancellationRequested && TimerService.Now < timeout)
            {
                await Task.Delay(500);
            }

            var request = MAP.CreateNotificationRegistrationRequest(_obexConnection.ConnectionId, turnOn);
            var response = await _obexConnection.SendRequest(request, token,
                timeout: turnOn ? ObexProtocol.DefaultObexConnectionTimeout : ObexProtocol.DefaultObexDisconnectionTimeout);

            if (!response.IsSuccess())
            {
                Logger.Instance.Error("Failed to set nofitication registration");
            }

            return response.IsSuccess();
        }

        public async Task<SendSmsResult> SendMessage(string number, string message, CancellationToken token, FilterMessageType messageType = FilterMessageType.SMS_GSM)
        {
            // Wraps the number and text in a bMessage body sent to the telecom\msg folder.
            var text = VCardMsg.CreateBMSG(number, message, messageType);
            var request = MAP.CreateSendMessageRequest(_obexConnection.ConnectionId, text.ToString());
            var response = await _obexConnection.SendRequest(request, token, _phoneMsgDirectory);

            // Only OK is taken: a text the phone refuses (e.g. Forbidden, 0xC3) has not been sent.
            return new SendSmsResult(response.IsSuccess(false) ? Encoding.BigEndianUnicode.GetString(response.GetHeader(ObexHeaderIdentifiers.Name)).TrimEnd('\0') : null, response.Status);
        }

        /// <summary>
        /// No path is given, so this runs in whatever folder the client last set.
        /// </summary>
        public async Task<bool> SetMessageStatusRead(string msgHandle, CancellationToken token)
        {
            var request = MAP.CreateSetMessageStatusRequest(_obexConnection.ConnectionId, msgHandle, StatusIndicator.ReadStatus, StatusValue.Yes);
            var response = await _obexConnection.SendRequest(request, token);
            return response.IsSuccess();
        }

        /// <summary>
        /// Queries Outbox, Inbox and Sent one after another; if any one fails the whole result is
        /// Failed and the messages from the others are dropped.
        /// </summary>
        public async Task<GetMessageResult> GetMessagesStatus(CancellationToken token)
        {
            var outbox = await GetMessagesStatus(MessageFolderType.Outbox, token);
            var inbox = await GetMessagesStatus(MessageFolderType.Inbox, token);
            var sent = await GetMessagesStatus(MessageFolderType.Sent, token);

            IEnumerable<GetMessageResult> results = new[] { outbox, inbox, sent };

            return results.Any(mR => !mR.Success)
                ? GetMessageResult.Failed
                : new GetMessageResult(results.SelectMany(mR => mR.Messages), true);
        }

        /// <summary>
        /// Pages through a folder with the status-only mask, using the count gathered so far as the
        /// offset and leaving the page size to the phone. For example pages of 10, 10 and 3 items
        /// are asked for at offsets 0, 10 and 20, then an empty page at offset 23 ends the loop. A
        /// failed page returns Failed and discards what was gathered.
        /// </summary>
        private async Task<GetMessageResult> GetMessagesStatus(MessageFolderType folder, CancellationToken token)
        {
            var messages = new List<SmsMessage>();
            while (true)
            {
                var messagesPage = await GetMessages(folder, token, null, null, null, (ushort)messages.Count, _statusOnlyMessageParameters);
                if (!messagesPage.Success)
                {
                    return messagesPage;
                }

                if (!messagesPage.Messages.Any())
                {
                    return new GetMessageResult(messages, true);
                }

                messages.AddRange(messagesPage.Messages);
            }
        }

        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        public async Task<GetMessageResult> GetMessages(MessageFolderType folder, CancellationToken token,
            DateTime? beginPeriod = null, DateTime? endPeriod = null, ushort? maxMsgCount = null,
            ushort? offset = null, MAMask parameters = _requiredMessageParameters)
        {
            var request = MAP.CreateGetMessageListingRequest(_obexConnection.ConnectionId, folder, parameters, beginPeriod, endPeriod, maxMsgCount, offset);
            var response = await _obexConnection.SendRequest(request, token, _phoneMsgDirectory);

            // A success with an empty body is treated as a failure, not as an empty folder.
            if (!response.IsSuccess() || !response.GetHeader(ObexHeaderIdentifiers.Body).Any())
            {
                return GetMessageResult.Failed;
            }

            var msgs = response.DeserialiseBody<MessageListingList>();
            return new GetMessageResult(SmsMessageParser.Parse(msgs, folder), true);
        }

        /// <summary>
        /// Returns the MSG text of the first parsed vCard-style message in the body, or null on
        /// failure, an empty body or nothing parsed; trace logging is off for this request.
        /// </summary>
        public async Task<string> RequestFullSmsText(string smsHandle, CancellationToken token)
        {
            var request = MAP.CreateGetMessageRequest(_obexConnection.ConnectionId, smsHandle);
            var response = await _obexConnection.SendRequest(request, token, _phoneMsgDirectory, traceLogging: false);

            if (!response.IsSuccess() || !response.GetHeader(ObexHeaderIdentifiers.Body).Any())
            {
                return null;
            }

            var vSms = VCardMsgParser.Parse(response.GetBody()).FirstOrDefault();
            return vSms == null ? null : VCardMsgParser.Find(vSms, "MSG");
        }
    }
}
