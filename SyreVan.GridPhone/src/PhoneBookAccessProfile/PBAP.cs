using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.Utils;
using System;
using System.Text;
using SyreVan.GridPhone.VCard;

namespace SyreVan.GridPhone.PhoneBookAccessProfile;
public static class PBAP
{
    public const string EmergencyNumberId = "EN";
    public const string FixedDiallingId = "FD";
    public const string LastDiallingId = "LD";
    public const string PhonebookId = "MT";
    public const string OwnNumbersId = "ON";
    public const string SIMPhonebookId = "SM";
    public const string TAPhonebookId = "TA";
    public const string MEPhonebookId = "ME";
    public const string MissedCallsId = "MC";
    public const string DialedCallsId = "DC";
    public const string ReceivedCallsId = "RC";

    public static ObexRequest CreateGetPhonebookRequest(int connectionId, PhonebookRequestType requestType, PSMask propertySelectors = PSMask.NONE)
    {
        var request = new ObexRequest(ObexOperationCode.GetFinalBit, requestType.ToString())
        {
            new ObexConnectionHeader(connectionId),
            new ObexHeader(ObexHeaderIdentifiers.Type, Encoding.ASCII.GetBytes("x-bt/phonebook\0")),
            new ObexHeader(ObexHeaderIdentifiers.Name, Encoding.BigEndianUnicode.GetBytes(requestType.ToFileName()))
        };

        var appParams = new ObexAppParams
        {
            propertySelectors == PSMask.NONE ? null : new ObexAppParamsHeader(PhonebookAppParamHeader.PropertySelector, BigEndianBinaryWriter.GetBytes((ulong)propertySelectors)),
            new ObexAppParamsHeader(PhonebookAppParamHeader.Format, new byte[] { 1 }),
            new ObexAppParamsHeader(PhonebookAppParamHeader.MaxListCount, BigEndianBinaryWriter.GetBytes(ushort.MaxValue))
        };
        request.Add(appParams);

        return request;
    }

    public static PhoneBookContact? TryExtractContact(VCardMsg vCard)
    {
        var properties = KnownProperty.ParseKnownProperties(vCard.Properties);
        var name = properties.ContainsKey("name") ? properties["name"] : null;
        var number = properties.ContainsKey("number") ? properties["number"] : null;

        return new PhoneBookContact { Name = name, Number = number };
    }

    public static CallLogEntry? TryExtractCallLogInfo(VCardMsg vCard)
    {
        var properties = KnownProperty.ParseKnownProperties(vCard.Properties);
        var entry = new CallLogEntry()
        {
            Name = properties.TryGet("name"),
            Number = properties.TryGet("number"),
            CallLogType = ParseCallLogType(properties.TryGet("type"))
        };

        entry.Timestamp = properties.TryGet("timestamp") is string s ? ObexProtocol.FromObexDateTime(s) : DateTime.MinValue;
        return entry;
    }

    public static CallLogType ParseCallLogType(string? input) => input switch
    {
        "RECEIVED" => CallLogType.Received,
        "DIALED" => CallLogType.Dialed,
        "MISSED" => CallLogType.Missed,
        _ => CallLogType.Unknown
    };

    public static string ToFileName(this PhonebookRequestType requestType) => requestType switch
    {
        PhonebookRequestType.PullPhonebook => "pb.vcf\0",
        PhonebookRequestType.CallLog => "cch.vcf\0",
        _ => throw new NotImplementedException($"Unknown file name for phone book request type {requestType}")
    };

}
