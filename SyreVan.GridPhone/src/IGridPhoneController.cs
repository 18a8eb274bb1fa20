/*
 * Public surface of the phone link for application code. It connects to and disconnects from a
 * Bluetooth address, exposes connection and call state through properties and events, places and
 * answers calls and streams audio. It also reads contacts, call history and messages. Data
 * operations are asynchronous and take a cancellation token, while call control and audio sending
 * return at once.
 */
using InTheHand.Net;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.HandsFree;
using SyreVan.GridPhone.HandsFreeProfileDriver;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.PhoneBookAccessProfile;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone
{
    // PRIVATE PROPERTIES NOT REQUIRED BY APP DEVELOPERS ARE NOT DECLARED ON THIS INTERFACE.
    public interface IGridPhoneController
    {
        BluetoothAddress Address { get; }

        GridPhoneStatus ConnectionStatus { get; }

        IEnumerable<GridPhoneServices> MissingServices { get; }

        // Phone states
        PhoneState PhoneState { get; }

        bool IsIPhoneConnected { get; }

        Task<IEnumerable<CallLogEntry>> GetCallLog(CancellationToken token);

        Task<IEnumerable<PhoneBookContact>> GetContacts(CancellationToken token);

        /// <summary>
        /// beginPeriod, endPeriod and maxMsgCount default to null, so a caller can pass just a
        /// folder and a token.
        /// </summary>
        Task<GetMessageResult> GetMessages(MessageFolderType folder, CancellationToken token, DateTime? beginPeriod = null, DateTime? endPeriod = null, ushort? maxMsgCount = null);

        Task<string> RequestFullSmsText(string msgHandle, CancellationToken token);

        Task<SendSmsResult> SendMessage(string number, string msg, CancellationToken token);

        Task<GetMessageResult> GetMessagesStatus(CancellationToken token);

        Task<bool> SetMessageStatusRead(string msgHandle, CancellationToken token);

        /// <summary>
        /// Both take a TimeSpan limit; Connect reports success as a bool, while Disconnect reports
        /// nothing.
        /// </summary>
        Task Disconnect(TimeSpan timeout);

        Task<bool> Connect(BluetoothAddress address, TimeSpan timeout);
        // Call control
        void EndCall();

        void AcceptCall();

        void Call(string number); //Dial a specific number

        void SendAudio(PhoneAudioData data); //Send PCM audio to phone

        // Phone state event
        event EventHandler PhoneStateChanged;

        // Connection status event
        event EventHandler ConnectionStatusChanged;

        //Incoming call event
        event IncomingCallEvent IncomingCallNotification;

        //Event for incoming messages
        event EventHandler<MessageEventArgs> MessageNotification;

    }
}
