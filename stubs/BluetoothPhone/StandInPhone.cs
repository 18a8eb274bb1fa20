/*
 * Stand-in for a mobile phone reached over Bluetooth (a device; there is no radio here). It is seen
 * through the phone link's public surface, IGridPhoneController: it connects at once, dials, rings,
 * answers and hangs up as it is told, keeps a call log, contacts and text-message folders, lists
 * and hands out messages by folder and time, takes texts to send into its sent folder under a
 * handle of its own, and records the call audio it is sent. Ring and Receive play the other party.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using SyreVan.GridPhone;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.HandsFree;
using SyreVan.GridPhone.HandsFreeProfileDriver;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.PhoneBookAccessProfile;

namespace BluetoothPhone
{
    public class StandInPhone : IGridPhoneController, IDisposable
    {
        private readonly object _lock = new object();
        private int _nextHandle = 1;

        public StandInPhone(IGridPhoneSettings settings)
        {
            if (settings?.Address != null)
                _ = Connect(settings.Address, TimeSpan.Zero);
        }

        public List<PhoneBookContact> Contacts { get; } = new List<PhoneBookContact>();
        public List<CallLogEntry> CallLog { get; } = new List<CallLogEntry>();
        public List<(MessageFolderType Folder, SmsMessage Message)> Messages { get; } = new List<(MessageFolderType, SmsMessage)>();
        public List<PhoneAudioData> AudioReceived { get; } = new List<PhoneAudioData>();

        /// <summary>When false the phone refuses texts, as a phone without signal does.</summary>
        public bool CanSend { get; set; } = true;

        public BluetoothAddress Address { get; private set; }
        public GridPhoneStatus ConnectionStatus { get; private set; }
        public IEnumerable<GridPhoneServices> MissingServices => ConnectionStatus == GridPhoneStatus.Connected ? Enumerable.Empty<GridPhoneServices>() : PhoneServicesAll;
        public PhoneState PhoneState { get; private set; }
        public bool IsIPhoneConnected => false;
        public string CallNumber { get; private set; }

        private static readonly GridPhoneServices[] PhoneServicesAll = (GridPhoneServices[])Enum.GetValues(typeof(GridPhoneServices));

        public event EventHandler PhoneStateChanged;
        public event EventHandler ConnectionStatusChanged;
        public event IncomingCallEvent IncomingCallNotification;
        public event EventHandler<MessageEventArgs> MessageNotification;

        public Task<bool> Connect(BluetoothAddress address, TimeSpan timeout)
        {
            Address = address;
            ConnectionStatus = GridPhoneStatus.Connected;
            SetPhoneState(PhoneState.OnHook);
            ConnectionStatusChanged?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        public Task Disconnect(TimeSpan timeout)
        {
            ConnectionStatus = GridPhoneStatus.Disconnected;
            Address = null;
            SetPhoneState(PhoneState.Disconnected);
            ConnectionStatusChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public void Call(string number)
        {
            if (PhoneState != PhoneState.OnHook)
                return;
            CallNumber = number;
            lock (_lock)
                CallLog.Add(new CallLogEntry { Number = number, Timestamp = DateTime.Now, CallLogType = CallLogType.Dialed });
            SetPhoneState(PhoneState.OutgoingCall);
        }

        /// <summary>Someone calls the phone.</summary>
        public void Ring(string number)
        {
            if (PhoneState != PhoneState.OnHook)
                return;
            CallNumber = number;
            SetPhoneState(PhoneState.IncomingCall);
            IncomingCallNotification?.Invoke(this, new IncomingCallEventArgs(number));
        }

        /// <summary>The called party picks up.</summary>
        public void PickUp()
        {
            if (PhoneState == PhoneState.OutgoingCall)
                SetPhoneState(PhoneState.OffHook);
        }

        public void AcceptCall()
        {
            if (PhoneState != PhoneState.IncomingCall)
                return;
            lock (_lock)
                CallLog.Add(new CallLogEntry { Number = CallNumber, Timestamp = DateTime.Now, CallLogType = CallLogType.Received });
            SetPhoneState(PhoneState.OffHook);
        }

        public void EndCall()
        {
            if (PhoneState is not (PhoneState.OffHook or PhoneState.OutgoingCall or PhoneState.IncomingCall))
                return;
            if (PhoneState == PhoneState.IncomingCall)
                lock (_lock)
                    CallLog.Add(new CallLogEntry { Number = CallNumber, Timestamp = DateTime.Now, CallLogType = CallLogType.Missed });
            CallNumber = null;
            SetPhoneState(PhoneState.OnHook);
        }

        public void SendAudio(PhoneAudioData data)
        {
            if (PhoneState == PhoneState.OffHook)
                lock (_lock)
                    AudioReceived.Add(data);
        }

        public Task<IEnumerable<CallLogEntry>> GetCallLog(CancellationToken token)
        {
            lock (_lock)
                return Task.FromResult<IEnumerable<CallLogEntry>>(Connected ? CallLog.ToList() : new List<CallLogEntry>());
        }

        public Task<IEnumerable<PhoneBookContact>> GetContacts(CancellationToken token)
        {
            lock (_lock)
                return Task.FromResult<IEnumerable<PhoneBookContact>>(Connected ? Contacts.ToList() : new List<PhoneBookContact>());
        }

        /// <summary>Lists a folder as the phone link does: no text, only what the listing carries.</summary>
        public Task<GetMessageResult> GetMessages(MessageFolderType folder, CancellationToken token, DateTime? beginPeriod = null, DateTime? endPeriod = null, ushort? maxMsgCount = null)
        {
            if (!Connected)
                return Task.FromResult(new GetMessageResult(Enumerable.Empty<SmsMessage>(), false));
            lock (_lock)
            {
                var listed = Messages.Where(m => m.Folder == folder)
                    .Select(m => m.Message)
                    .Where(m => (beginPeriod == null || m.Timestamp >= beginPeriod) && (endPeriod == null || m.Timestamp <= endPeriod))
                    .OrderByDescending(m => m.Timestamp)
                    .Take(maxMsgCount ?? ushort.MaxValue)
                    .Select(m => new SmsMessage { Handle = m.Handle, Number = m.Number, Contact = m.Contact ?? m.Number, IsRead = m.IsRead, IsSent = m.IsSent, SmsType = m.SmsType, Timestamp = m.Timestamp })
                    .ToList();
                return Task.FromResult(new GetMessageResult(listed));
            }
        }

        public Task<GetMessageResult> GetMessagesStatus(CancellationToken token) => GetMessages(MessageFolderType.Inbox, token);

        public Task<string> RequestFullSmsText(string msgHandle, CancellationToken token)
        {
            lock (_lock)
                return Task.FromResult(Connected ? Find(msgHandle)?.Text : null);
        }

        public Task<SendSmsResult> SendMessage(string number, string msg, CancellationToken token)
        {
            if (!Connected)
                return Task.FromResult(SendSmsResult.NotConnected);
            if (!CanSend || string.IsNullOrWhiteSpace(number))
                return Task.FromResult(new SendSmsResult(null, StatusCode.ServiceUnavailable | StatusCode.Final));

            lock (_lock)
            {
                var handle = NewHandle();
                Messages.Add((MessageFolderType.Sent, new SmsMessage { Handle = handle, Number = number, Text = msg, SmsType = SmsType.Outgoing, IsSent = true, IsRead = true, Timestamp = DateTime.Now }));
                return Task.FromResult(new SendSmsResult(handle, StatusCode.OK | StatusCode.Final));
            }
        }

        public Task<bool> SetMessageStatusRead(string msgHandle, CancellationToken token)
        {
            lock (_lock)
            {
                var message = Connected ? Find(msgHandle) : null;
                if (message != null)
                    message.IsRead = true;
                return Task.FromResult(message != null);
            }
        }

        /// <summary>A text arrives from someone; the phone tells the link about it.</summary>
        public string Receive(string number, string text, DateTime? time = null)
        {
            string handle;
            lock (_lock)
            {
                handle = NewHandle();
                Messages.Add((MessageFolderType.Inbox, new SmsMessage { Handle = handle, Number = number, Text = text, SmsType = SmsType.Incoming, Timestamp = time ?? DateTime.Now }));
            }
            if (Connected)
                MessageNotification?.Invoke(this, new MessageEventArgs(new ObexMAPEvent { Type = "NewMessage", Handle = handle, Folder = "telecom/msg/inbox", MsgType = "SMS_GSM" }));
            return handle;
        }

        public void Dispose() => Disconnect(TimeSpan.Zero);

        private bool Connected => ConnectionStatus == GridPhoneStatus.Connected;

        private SmsMessage Find(string handle) => Messages.Select(m => m.Message).FirstOrDefault(m => m.Handle == handle);

        private string NewHandle() => (0x0400000000000000L + _nextHandle++).ToString("X16");

        private void SetPhoneState(PhoneState state)
        {
            if (PhoneState == state)
                return;
            PhoneState = state;
            PhoneStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
