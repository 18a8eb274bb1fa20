/*
 * Adapts the phone controller to the program's phone interface and keeps the user's local caches
 * in step with the phone. Controller events are re-raised as this service's events, and three
 * things start a background synchronisation pass: a connection, a new-message notification, and a
 * local text waiting to send. One semaphore runs these passes one at a time. Each pass sends
 * waiting texts, then pulls texts whose handles are not yet recorded, and after a connection also
 * copies contacts and the call log. Disposing cancels any pass and unhooks the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using SyreVan.ComponentModel;
using SyreVan.GridPhone;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.HandsFree;
using SyreVan.GridPhone.HandsFreeProfileDriver;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.PhoneBookAccessProfile;
using SyreVan.Grids.Grid3;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;

namespace SyreVan.PhoneSystems
{
    /// <summary>
    /// The program's phone: calls, call audio and volume go to the phone link (SyreVan.GridPhone's controller); while the phone is
    /// connected its contacts and call history are copied into the user's "Phone" caches and its text messages into
    /// the "Sms" cache, and texts the user writes there are sent through the phone.
    /// </summary>
    public class GridPhoneService : DisposableBase, IGridPhoneService
    {
        /// <summary>
        /// Cache id for the contacts and the call log; SmsCacheId names the message cache for
        /// texts.
        /// </summary>
        internal const string PhoneCacheId = "Phone";
        internal const string SmsCacheId = "Sms";

        private readonly IGridPhoneController _controller;
        private readonly UserViewModel _user;
        /// <summary>
        /// Record of the texts seen on or sent through the phone during this service's life; its
        /// handles are skipped on receive, and its latest time per folder bounds the next query.
        /// </summary>
        private readonly SmsMessageCache _phoneMessages = new SmsMessageCache();
        /// <summary>
        /// Lets one pass run at a time; a pass started during another waits its turn rather than
        /// being dropped.
        /// </summary>
        private readonly SemaphoreSlim _syncLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Cancelled on dispose, which ends a pass that is waiting for the lock or for the
        /// controller.
        /// </summary>
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        /// <summary>
        /// Stays null until SmsMessages finds the user's Sms message manager.
        /// </summary>
        private MessageManager _smsMessages;
        private bool _isSmsSyncing;

        public event EventHandler LineStateChanged;
        public event EventHandler<string> IncomingCall;
        public event EventHandler SmsSyncingChanged;
        public event EventHandler PhoneStatusChanged;
        public event EventHandler AudioOutVolumeChanged;

        public GridPhoneService(IGridPhoneController controller, UserViewModel user)
        {
            _controller = controller;
            _user = user;

            AddDisposeAction(() => _cancellation.Cancel());
            // Each controller handler is removed on dispose; phone-state and incoming-call events
            // are re-raised with this service as sender.
            AddDisposableEventHandler(h => _controller.PhoneStateChanged += h, h => _controller.PhoneStateChanged -= h, (s, e) => LineStateChanged?.Invoke(this, EventArgs.Empty));
            AddDisposableEventHandler<IncomingCallEvent>(h => _controller.IncomingCallNotification += h, h => _controller.IncomingCallNotification -= h, (s, e) => IncomingCall?.Invoke(this, e.PhoneNumber));
            AddDisposableEventHandler(h => _controller.ConnectionStatusChanged += h, h => _controller.ConnectionStatusChanged -= h, OnConnectionStatusChanged);
            AddDisposableEventHandler<EventHandler<MessageEventArgs>>(h => _controller.MessageNotification += h, h => _controller.MessageNotification -= h, OnMessageNotification);
            // The controller is disposed along with the service when it is disposable.
            AddDisposable(_controller as IDisposable);
            // A controller that is already connected raises no connection change, so the first
            // full pass starts here; the task is not awaited, and it logs its own errors.
            if (_controller.ConnectionStatus == GridPhoneStatus.Connected)
                _ = SynchroniseAsync(true);
        }

        /// <summary>
        /// Maps the controller's finer states onto four: an outgoing call counts as off hook, and
        /// any unlisted state counts as disconnected.
        /// </summary>
        public PhoneLineState LineState
        {
            get
            {
                switch (_controller.PhoneState)
                {
                    case PhoneState.OnHook:
                        return PhoneLineState.OnHook;
                    case PhoneState.OffHook:
                    case PhoneState.OutgoingCall:
                        return PhoneLineState.OffHook;
                    case PhoneState.IncomingCall:
                        return PhoneLineState.Ringing;
                    default:
                        return PhoneLineState.Disconnected;
                }
            }
        }

        public bool IsSmsSyncing
        {
            get => _isSmsSyncing;
            private set
            {
                // Raises SmsSyncingChanged only on a real change, so each pass raises it twice,
                // once for true and once for false.
                if (_isSmsSyncing == value)
                    return;
                _isSmsSyncing = value;
                SmsSyncingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int AudioOutVolume
        {
            get => _user.Settings.GridPhoneSettings.AudioOutVolume;
            set
            {
                if (AudioOutVolume == value)
                    return;
                // Stored in the user's settings at once; the controller's settings view reads the
                // volume from there.
                _user.Settings.GridPhoneSettings.AudioOutVolume = value;
                _user.Save(false);
                AudioOutVolumeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Whether the call's audio runs through this computer, so speech can be heard in the call.</summary>
        public bool UsePhoneCallAudioStreaming
        {
            get => _user.Settings.GridPhoneSettings.IsScoServerEnabled;
            set => _user.Settings.GridPhoneSettings.IsScoServerEnabled = value;
        }

        /// <summary>
        /// A null or unparseable address completes with false and never reaches the controller.
        /// </summary>
        public Task<bool> Connect(string address, TimeSpan timeout) =>
            BluetoothAddress.TryParse(address ?? string.Empty, out var bluetoothAddress) ? _controller.Connect(bluetoothAddress, timeout) : Task.FromResult(false);

        public Task Disconnect(TimeSpan timeout) => _controller.Disconnect(timeout);

        public void Call(string number) => _controller.Call(number);

        public void AcceptCall() => _controller.AcceptCall();

        public void EndCall() => _controller.EndCall();

        /// <summary>
        /// Null while call-audio streaming is off, so callers get no container to fill.
        /// </summary>
        public IGridPhoneVoiceData CreateVoiceDataContainer() => UsePhoneCallAudioStreaming ? new GridPhoneVoiceData() : null;

        /// <summary>
        /// The cast needs a container made by CreateVoiceDataContainer; any other implementation
        /// throws InvalidCastException.
        /// </summary>
        public void SendVoiceData(IGridPhoneVoiceData data) => _controller.SendAudio(((GridPhoneVoiceData)data).AudioData);

        private void OnConnectionStatusChanged(object sender, EventArgs e)
        {
            // The status change is relayed first; only a change into Connected starts a full pass
            // with contacts and the call log.
            PhoneStatusChanged?.Invoke(this, EventArgs.Empty);
            if (_controller.ConnectionStatus == GridPhoneStatus.Connected)
                _ = SynchroniseAsync(true);
        }

        private void OnMessageNotification(object sender, MessageEventArgs e)
        {
            // Only new-message notifications start a pass, and that pass handles texts only.
            if (e.MessageEvent == MessageEvent.NewMessage)
                _ = SynchroniseAsync(false);
        }

        private void OnLocalMessagesChanged(object sender, bool e)
        {
            // Local edits start a pass only while connected and only when some message is still
            // waiting to send.
            if (_controller.ConnectionStatus == GridPhoneStatus.Connected && SmsMessages.GetMessages().Any(SmsPlugIn.IsNewMessageWaitingToSend))
                _ = SynchroniseAsync(false);
        }

        private MessageManager SmsMessages
        {
            get
            {
                // The manager's changes are subscribed to the first time it is found; until then
                // null is returned, and sending and adding texts are skipped.
                if (_smsMessages == null && GridApp.UserMessages?.GetManager(SmsCacheId) is { } manager)
                {
                    _smsMessages = manager;
                    AddDisposableEventHandler<EventHandler<bool>>(h => manager.MessagesChanged += h, h => manager.MessagesChanged -= h, OnLocalMessagesChanged);
                }
                return _smsMessages;
            }
        }

        /// <summary>
        /// One pass at a time: sends the texts waiting to go, then takes in what the phone holds that the caches don't
        /// (after a new connection also its contacts and call history).
        /// </summary>
        internal async Task SynchroniseAsync(bool connected)
        {
            var token = _cancellation.Token;
            await _syncLock.WaitAsync(token);
            try
            {
                // Set inside the lock so the flag covers exactly one pass; the finally clears it
                // and releases the lock even after a failure.
                IsSmsSyncing = true;
                var smsMessages = SmsMessages;
                // Sending comes before receiving so that each text just sent is already recorded
                // when the phone lists it back.
                await SendWaitingMessagesAsync(smsMessages, token);
                await ReceiveMessagesAsync(smsMessages, token);
                if (connected)
                {
                    var contacts = await _controller.GetContacts(token);
                    // Entries with no number are dropped, and a nameless contact shows its number:
                    // {Name "", Number "12345"} becomes DisplayName "12345".
                    GridApp.UserContacts?.GetManager(PhoneCacheId)?.Add(contacts
                        .Where(c => !string.IsNullOrWhiteSpace(c.Number))
                        .Select(c => new Contact { DisplayName = string.IsNullOrWhiteSpace(c.Name) ? c.Number : c.Name, Address = c.Number, AddressType = ContactAddressType.Phone })
                        .ToArray());

                    var callLog = await _controller.GetCallLog(token);
                    if (GridApp.UserMessages?.GetManager(PhoneCacheId) is { } calls)
                    {
                        calls.Add(callLog.Select(ToMessage).ToArray());
                        calls.SetSynchronised(true, false);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"Phone synchronisation failed - {e}");
            }
            finally
            {
                IsSmsSyncing = false;
                _syncLock.Release();
            }
        }

        private async Task SendWaitingMessagesAsync(MessageManager smsMessages, CancellationToken token)
        {
            // The list is copied before the loop because each message is marked inside it; with no
            // Sms cache, the loop has nothing to send.
            foreach (var message in smsMessages?.GetMessages().Where(SmsPlugIn.IsNewMessageWaitingToSend).ToList() ?? new List<Message>())
            {
                // Only the first recipient gets the text; with no recipient the number passed is
                // null.
                var number = message.Recipients?.FirstOrDefault()?.Address;
                var result = await _controller.SendMessage(number, message.PlainText, token);
                if (result.Success)
                {
                    // The phone's handle becomes the message's id, so the copy listed back from the phone replaces it.
                    message.Id = result.MsgId;
                    message.TimeStamp = DateTime.Now;
                    smsMessages.Mark(new[] { message }, MessageStatus.Sent, true);
                    // Recording the phone's handle here makes ReceiveMessagesAsync skip the
                    // phone's sent-folder copy.
                    _phoneMessages.AddMessages(new[] { new SmsMessage { Handle = result.MsgId, Number = number, Text = message.PlainText, SmsType = SmsType.Outgoing, Timestamp = message.TimeStamp, IsSent = true } });
                }
                else if (!SmsPlugIn.HasAttemptedToSend(message))
                {
                    // A first refusal leaves the text waiting and notes the attempt, so the next
                    // pass retries it once; a second refusal marks it Failed.
                    Logger.Instance.Warn($"The phone did not take a text ({result.Status}); it stays waiting");
                    SmsPlugIn.MarkAsSendAttempted(message);
                }
                else
                {
                    Logger.Instance.Error($"The phone did not take a text again ({result.Status}); it is marked failed");
                    message.Id = Guid.NewGuid().ToString();
                    smsMessages.Mark(new[] { message }, MessageStatus.Failed);
                }
            }
        }

        private async Task ReceiveMessagesAsync(MessageManager smsMessages, CancellationToken token)
        {
            // New texts from both folders are gathered first, then recorded and added in one step.
            var received = new List<SmsMessage>();
            foreach (var folder in new[] { MessageFolderType.Inbox, MessageFolderType.Sent })
            {
                // Handles already recorded; texts the phone lists again are filtered out by these.
                var known = _phoneMessages.GetMessages().Select(m => m.Handle).ToHashSet();
                // Asks only for texts from this folder's latest recorded time onward.
                var result = await _controller.GetMessages(folder, token, beginPeriod: _phoneMessages.GetLastMessageTime(folder));
                // A failed listing ends the step without recording or adding anything, so a later
                // pass asks again.
                if (!result.Success)
                    return;

                foreach (var sms in result.Messages.Where(m => !known.Contains(m.Handle)))
                {
                    // A listing may carry no text; the full text is then fetched one message at a
                    // time.
                    sms.Text ??= await _controller.RequestFullSmsText(sms.Handle, token);
                    received.Add(sms);
                }
            }

            _phoneMessages.AddMessages(received);
            // Texts are recorded even when there is no Sms cache to add them to.
            if (smsMessages == null)
                return;

            smsMessages.SetSynchronised(true, false);
            if (received.Count > 0)
                smsMessages.Add(received.Select(ToMessage).ToArray());
        }

        /// <summary>
        /// Outgoing texts become sent messages with the number as recipient and no sender; the
        /// others have the number as sender and keep the phone's read state. Either way the phone's
        /// handle becomes the id.
        /// </summary>
        private static Message ToMessage(SmsMessage sms)
        {
            return sms.SmsType == SmsType.Outgoing
                ? new Message(null, sms.Text, sms.Timestamp, MessageStatus.Sent, sms.Handle, recipients: new[] { new MessageRecipient(sms.Number, MessageRecipientLevel.To) })
                : new Message(sms.Number, sms.Text, sms.Timestamp, sms.IsRead ? MessageStatus.Read : MessageStatus.Unread, sms.Handle);
        }

        /// <summary>
        /// Call-log entries take the call id as id: dialled calls name the number as recipient,
        /// missed calls carry the missed-call text with Failed status, and every other type is a
        /// read message from the number.
        /// </summary>
        private static Message ToMessage(CallLogEntry call)
        {
            switch (call.CallLogType)
            {
                case CallLogType.Dialed:
                    return new Message(null, string.Empty, call.Timestamp, MessageStatus.Read, call.Id, recipients: new[] { new MessageRecipient(call.Number, MessageRecipientLevel.To) });
                case CallLogType.Missed:
                    return new Message(call.Number, PhoneLogLiveCellViewModel.MissedCallText, call.Timestamp, MessageStatus.Failed, call.Id);
                default:
                    return new Message(call.Number, string.Empty, call.Timestamp, MessageStatus.Read, call.Id);
            }
        }
    }
}
