/*
 * Tag bytes for phonebook request parameters, numbered 0x01 to 0x10 with no gaps, so each tag fits
 * in one byte.
 */
using SyreVan.GridPhone.ObexFramework;

namespace SyreVan.GridPhone.PhoneBookAccessProfile
{
    public enum PhonebookAppParamHeader : byte
    {
        Order = 0x01,
        SearchValue = 0x02,
        SearchProperty = 0x03,
        MaxListCount = 0x04,
        ListStartOffset = 0x05,
        PropertySelector = 0x06,
        Format = 0x07,
        PhonebookSize = 0x08,
        NewMissedCalls = 0x09,
        PrimaryFolderVersion = 0x0A,
        SecondaryFolderVersion = 0x0B,
        VCardSelector = 0x0C,
        DatabaseIdendifier = 0x0D,
        VCardSelectorOperator = 0x0E,
        ResetNewMissedCalls = 0x0F,
        PbapSupportedFeatures = 0x10,
    }
}
