/*
 * Message kinds as bit flags; SMS_GSM | MMS gives 9.
 */
using System;

namespace SyreVan.GridPhone.MessageAccessProfile
{
    [Flags]
    public enum FilterMessageType
    {
        SMS_GSM = 1 << 0,
        SMS_CDMA = 1 << 1,
        EMAIL = 1 << 2,
        MMS = 1 << 3,
        IM = 1 << 4,
    }
}
