/*
 * Gathers OBEX constants and extension helpers: timeouts, the timestamp format, packet-size
 * decoding, status-code interpretation, and builders for connect, disconnect and connect-success
 * packets. The status helpers separate the Final bit from the rest of a response code. A flag
 * chooses whether any final status ends an exchange as success.
 */
using System;
using System.Text;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.ObexFramework
{
    public static class ObexProtocol
    {
        public static readonly TimeSpan DefaultObexRequestTimeout = TimeSpan.FromSeconds(1 * 60);
        public static readonly TimeSpan DefaultObexConnectionTimeout = TimeSpan.FromSeconds(20);
        public static readonly TimeSpan DefaultObexDisconnectionTimeout = TimeSpan.FromSeconds(10);
        public static readonly byte[] FillerByte = {0x30};
        private const byte _obexVersion = 0x10;
        /// <summary>
        /// Advertised in connect requests; the connect-success response advertises this plus one,
        /// 0xffff.
        /// </summary>
        private const ushort _maxPacketLength = 0xfffe;
        private const string _dateTimeFormat = "yyyyMMddTHHmmss";
        public const int HeaderInfoSize = 3;
        
        public static byte[] ToObexFormat(this DateTime dateTime) => 
            Encoding.UTF8.GetBytes(dateTime.ToString(_dateTimeFormat));
        
        /// <summary>
        /// A null or unparseable string gives DateTime.MinValue instead of throwing.
        /// </summary>
        public static DateTime FromObexDateTime(this string value) => 
            DateTime.TryParseExact(value, _dateTimeFormat, null, System.Globalization.DateTimeStyles.None, out var result)
                ? result
                : DateTime.MinValue;
        
        /// <summary>
        /// Reads two bytes big-endian: 0x01, 0x2C gives 256 + 44 = 300.
        /// </summary>
        public static ushort ToPacketSize(this byte[] buffer, int offset = 0) => 
            (ushort)((buffer[offset] << 8) + buffer[offset + 1]);
        
        /// <summary>
        /// A status without the Final bit is never success; with the flag set any final status
        /// succeeds, otherwise only OK does.
        /// </summary>
        public static bool IsSuccess(this ObexResponse response, bool acceptAnyFinalFlagAsCommunicationEnd = true)
        {
            if (!response.Status.HasFlag(StatusCode.Final))
                return false;
            return response.Status.HasFlag(StatusCode.OK) || acceptAnyFinalFlagAsCommunicationEnd;
        }
        
        public static bool IsContinue(this ObexResponse response, bool acceptAnyFinalFlagAsCommunicationEnd)
        {
            // Only the code Continue continues: other codes, such as Service Unavailable (0xD3), have its bit too.
            var isContinue = (response.Status & ~StatusCode.Final) == StatusCode.Continue;
            if(!acceptAnyFinalFlagAsCommunicationEnd)
                return isContinue;
            // With the flag set, a Continue carrying the Final bit is treated as ending the
            // exchange.
            return isContinue && !response.Status.HasFlag(StatusCode.Final);
        }

        public static ObexRequest CreateDisconnectionRequest(int connectionId) => 
            new (ObexOperationCode.Disconnect)
            {
                new ObexConnectionHeader(connectionId)
            };
        
        /// <summary>
        /// The target GUID is byte-swapped before serializing; ObexServer flips received targets
        /// back the same way before comparing.
        /// </summary>
        public static ObexRequest CreateConnectionRequest(Guid targetService, string serviceName) => 
            new (ObexOperationCode.Connect, serviceName)
            {
                new ObexConnectionFields(_obexVersion, 0, _maxPacketLength),
                new ObexHeader(ObexHeaderIdentifiers.Target, targetService.FlipEndianness().ToByteArray())
            };

        public static byte[] CreateSuccessConnectionResponse(int connectionId, Guid targetService) =>
            new ObexResponse(StatusCode.OK | StatusCode.Final){
                new ObexConnectionFields(_obexVersion, 0, _maxPacketLength + 1),
                new ObexConnectionHeader(connectionId),
                new ObexHeader(ObexHeaderIdentifiers.Who, targetService.FlipEndianness().ToByteArray())
            }.ToBytes();
        
        /// <summary>
        /// Encodes as big-endian UTF-16 after ensuring the string ends in a null terminator.
        /// </summary>
        public static byte[] GetNullTermBigEndUniBytes(this string str) => 
            Encoding.BigEndianUnicode.GetBytes(str.EnsureNullTerminated());
    }
}
