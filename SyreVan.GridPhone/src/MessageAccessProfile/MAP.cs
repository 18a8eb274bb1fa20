/*
 * Builds the OBEX requests a client sends for Bluetooth Message Access: notification registration,
 * sending a message, listing a folder, setting a message status and fetching one message. Each
 * builder creates an ObexRequest with an operation code and a log description, then adds the
 * connection header, a null-terminated ASCII Type header, usually a Name header, and one
 * ObexAppParams block. PUT builders end with an EndBody header, while GET builders have none.
 * Helper extensions map folders to their names and event strings to MessageEvent values, and the
 * XML classes at the end give XmlSerializer the shape of a message listing body.
 */
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.Utils;
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using static SyreVan.GridPhone.ObexFramework.ObexProtocol;

namespace SyreVan.GridPhone.MessageAccessProfile
{
    public static class MAP
    {
        /// <summary>
        /// Registration is a PutFinal whose only payload is the NotificationStatus parameter, so
        /// the EndBody header carries just FillerByte to give the PUT a body.
        /// </summary>
        public static ObexRequest CreateNotificationRegistrationRequest(int connectionId, bool turnOn)
        {
            var request = new ObexRequest(ObexOperationCode.PutFinal, $"set notification registration to {turnOn}");
            request.Add(new ObexConnectionHeader(connectionId));
            // Encoding.ASCII adds no terminator, so the "\0" is written into the literal to make
            // the Type header null-terminated.
            request.Add(new ObexHeader(ObexHeaderIdentifiers.Type, Encoding.ASCII.GetBytes("x-bt/MAP-NotificationRegistration\0")));

            var appParams = new ObexAppParams();
            // true is sent as the single byte 1 and false as 0.
            appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.NotificationStatus, new[] { (byte)(turnOn ? 1 : 0) }));
            request.Add(appParams);

            request.Add(new ObexHeader(ObexHeaderIdentifiers.EndBody, FillerByte));
            return request;
        }

        /// <summary>
        /// Pushes a message into the outbox folder in a single PutFinal, with the whole bMessage
        /// text as one UTF-8 EndBody header; the Charset parameter declares that encoding.
        /// </summary>
        public static ObexRequest CreateSendMessageRequest(int connectionId, string bMessage)
        {
            var request = new ObexRequest(ObexOperationCode.PutFinal, "send message");

            request.Add(new ObexConnectionHeader(connectionId));
            request.Add(new ObexHeader(ObexHeaderIdentifiers.Type, Encoding.ASCII.GetBytes("x-bt/message\0")));
            // The Name header is the folder name "outbox", encoded by GetNullTermBigEndUniBytes.
            request.Add(new ObexHeader(ObexHeaderIdentifiers.Name, ToFolderName(MessageFolderType.Outbox).GetNullTermBigEndUniBytes()));

            var appParams = new ObexAppParams();
            appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.Charset, new[] { (byte)AppParamCharsetType.UTF8 }));
            request.Add(appParams);

		    request.Add(new ObexHeader(ObexHeaderIdentifiers.EndBody, Encoding.UTF8.GetBytes(bMessage)));

		    return request;
	    }

        public static ObexRequest CreateGetMessageListingRequest(
            int connectionId,
            MessageFolderType messageFolder,
            MAMask parameters,
            DateTime? beginPeriod = null,
            DateTime? endPeriod = null,
            ushort? maxMessageCount = null,
            UInt16? offset = null)
        {
            // Builds only the log description. When beginPeriod is set it wins, even if endPeriod
            // is also set, giving " after dd/MM/yyyy-[HH:mm]"; only endPeriod gives " before …";
            // with neither the suffix is empty.
            var folderRequestMessage = beginPeriod == null
                ? (endPeriod == null ? "" : $" before {endPeriod.Value.ToString("dd/MM/yyyy-[HH:mm]")}")
                : $" after {beginPeriod.Value.ToString("dd/MM/yyyy-[HH:mm]")}";

            var request = new ObexRequest(ObexOperationCode.GetFinal, $"GetMessageListing({messageFolder}){folderRequestMessage}");

            request.Add(new ObexConnectionHeader(connectionId));
            request.Add(new ObexHeader(ObexHeaderIdentifiers.Type, Encoding.ASCII.GetBytes("x-bt/MAP-msg-listing\0")));
            request.Add(new ObexHeader(ObexHeaderIdentifiers.Name, messageFolder.ToFolderName().GetNullTermBigEndUniBytes()));

            var appParams = new ObexAppParams();
            appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.Filtermessagetype, new[] { (byte)0x04 }));
            // The MAMask flags are cast to UInt32 and written as four big-endian bytes.
            appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.Parametermask, BigEndianBinaryWriter.GetBytes((UInt32)parameters)));
		    // 0xff is the largest value a single byte can hold.
		    appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.Subjectlength, new[] { (byte)0xff }));
            // Each optional argument that is null passes null to Add instead of a header; dates go
            // through ToObexFormat.
            appParams.Add(beginPeriod == null ? null : new ObexAppParamsHeader(MessageAccessAppParamHeader.Periodbegin, beginPeriod.Value.ToObexFormat()));
            appParams.Add(endPeriod == null ? null : new ObexAppParamsHeader(MessageAccessAppParamHeader.Periodend, endPeriod.Value.ToObexFormat()));
            // maxMessageCount and offset are ushort values, so each is written as two big-endian
            // bytes.
            appParams.Add(maxMessageCount == null ? null : new ObexAppParamsHeader(MessageAccessAppParamHeader.Maxlistcount, BigEndianBinaryWriter.GetBytes(maxMessageCount.Value)));
            appParams.Add(offset == null ? null : new ObexAppParamsHeader(MessageAccessAppParamHeader.Liststartoffset, BigEndianBinaryWriter.GetBytes(offset.Value)));

            request.Add(appParams);

		    return request;
	    }

        /// <summary>
        /// Here the Name header is the message handle rather than a folder; the indicator and the
        /// value are each cast to a single byte, and FillerByte fills the body as in the
        /// registration request.
        /// </summary>
        public static ObexRequest CreateSetMessageStatusRequest(int connectionId, string messageHandle, StatusIndicator status, StatusValue value)
        {
            var setStatusReq = new ObexRequest(ObexOperationCode.PutFinal, $"set {messageHandle} message {status} to {value}");
            setStatusReq.Add(new ObexConnectionHeader(connectionId));
            setStatusReq.Add(new ObexHeader(ObexHeaderIdentifiers.Name, messageHandle.GetNullTermBigEndUniBytes()));
            setStatusReq.Add(new ObexHeader(ObexHeaderIdentifiers.Type, Encoding.ASCII.GetBytes("x-bt/messageStatus\0")));

            var appParams = new ObexAppParams();
            appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.StatusIndicator, new[] { (byte)status }));
            appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.StatusValue, new[] { (byte)value }));
            setStatusReq.Add(appParams);

            setStatusReq.Add(new ObexHeader(ObexHeaderIdentifiers.EndBody, FillerByte));
            return setStatusReq;
        }

        /// <summary>
        /// Maps the five listed folders to their lowercase names; any other MessageFolderType value
        /// throws NotImplementedException.
        /// </summary>
        public static string ToFolderName(this MessageFolderType messageFolder)
        {
            switch (messageFolder)
            {
                case MessageFolderType.Deleted:
                    return "deleted";
                case MessageFolderType.Draft:
                    return "draft";
                case MessageFolderType.Inbox:
                    return "inbox";
                case MessageFolderType.Outbox:
                    return "outbox";
                case MessageFolderType.Sent:
                    return "sent";
                default:
                    throw new NotImplementedException("Unknown MessageFolderType");
            }
        }

        /// <summary>
        /// Walks the enum in declaration order and returns the first value whose folder name is a
        /// substring of msgFolder, so "telecom/msg/inbox" gives Inbox. When no name matches, the
        /// result is null, and a null msgFolder throws on Contains.
        /// </summary>
        public static MessageFolderType? ParseMessageFolderType(string msgFolder)
        {
            foreach (var mft in Enum.GetValues(typeof(MessageFolderType)).OfType<MessageFolderType>())
                if (msgFolder.Contains(mft.ToFolderName())) return mft;

            return (MessageFolderType?)null;
        }

        /// <summary>
        /// Matches Type exactly and case-sensitively; any other string, null included, maps to
        /// MessageEvent.Unknown, but a null mapEvent throws when Type is read.
        /// </summary>
        public static MessageEvent GetEventType(this ObexMAPEvent mapEvent)
        {
            switch (mapEvent.Type)
            {
                case "NewMessage":
                    return MessageEvent.NewMessage;
                case "DeliverySuccess":
                    return MessageEvent.DeliverySuccess;
                case "SendingSuccess":
                    return MessageEvent.SendingSuccess;
                case "DeliveryFailure":
                    return MessageEvent.DeliveryFailure;
                case "SendingFailure":
                    return MessageEvent.SendingFailure;
                case "MemoryFull":
                    return MessageEvent.MemoryFull;
                case "MemoryAvailable":
                    return MessageEvent.MemoryAvailable;
                case "MessageDeleted":
                    return MessageEvent.MessageDeleted;
                case "MessageShift":
                    return MessageEvent.MessageShift;
                case "ReadStatusChanged":
                    return MessageEvent.ReadStatusChanged;
                default:
                    return MessageEvent.Unknown;
            }
        }

        /// <summary>
        /// Builds the SDP record for the local notification server: the MessageNotificationServer
        /// service class, an OBEX protocol descriptor, and a MessageAccessProfile descriptor with
        /// version 1.0.
        /// </summary>
        public static ServiceRecord CreateMessageNotificationServiceRecord()
        {
            var builder = new ServiceRecordBuilder();
            builder.AddServiceClass(BluetoothService.MessageNotificationServer);
            builder.ProtocolType = BluetoothProtocolDescriptorType.GeneralObex;
            builder.ServiceName = "Grid phone message notification service";
            builder.AddBluetoothProfileDescriptor(BluetoothService.MessageAccessProfile, 1, 0);
            return builder.ServiceRecord;
        }

        /// <summary>
        /// Fetches one message by handle as a GetFinal, asking for no attachments and UTF-8 text;
        /// as a GET it carries no EndBody.
        /// </summary>
        public static ObexRequest CreateGetMessageRequest(int connectionId, string msgHandle)
        {
            var request = new ObexRequest(ObexOperationCode.GetFinal, "GetMessageRequest");
            request.Add(new ObexConnectionHeader(connectionId));
            request.Add(new ObexHeader(ObexHeaderIdentifiers.Type, Encoding.ASCII.GetBytes("x-bt/message\0")));
            request.Add(new ObexHeader(ObexHeaderIdentifiers.Name, msgHandle.GetNullTermBigEndUniBytes()));

            var appParams = new ObexAppParams();
            appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.Attachment, new[] { (byte)AppParamAttachment.Off }));

            appParams.Add(new ObexAppParamsHeader(MessageAccessAppParamHeader.Charset, new[] { (byte)AppParamCharsetType.UTF8 }));

            request.Add(appParams);
		    return request;
	    }
    }

    /// <summary>
    /// XmlSerializer maps the MAP-msg-listing root element onto this class, with version read from
    /// an attribute and each msg child element becoming one entry of the msg array.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("MAP-msg-listing", Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class MessageListingList
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal version { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("msg")]
        public MessageListingObj[] msg { get; set; }
    }

    /// <summary>
    /// Each property is bound to the msg attribute of the same name, so renaming a property without
    /// giving the name in its attribute breaks deserialization. datetime stays a string here and is
    /// parsed later by SmsMessageParser.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class MessageListingObj
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string handle { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string subject { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string datetime { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sender_name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sender_addressing { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string recipient_name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string recipient_addressing { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type { get; set; }

        /// <summary>
        /// size and attachment_size are UInt32, so their attribute text must parse as unsigned
        /// integers.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public UInt32 size { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string text { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string reception_status { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public UInt32 attachment_size { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string priority { get; set; }

        /// <summary>
        /// read and sent are kept as raw strings; SmsMessageParser treats only the exact value
        /// "yes" as true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string read { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sent { get; set; }

        /// <summary>
        /// protected is a C# keyword, so the property is named Protected and the XML name is given
        /// in the attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("protected")]
        public string Protected { get; set; }
    }
}
