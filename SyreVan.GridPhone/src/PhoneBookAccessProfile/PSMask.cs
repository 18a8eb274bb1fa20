/*
 * Bit mask of vCard properties, one bit each, from VERSION at bit 0 to X_BT_UID at bit 31. The
 * long underlying type is needed because X_BT_UID is 0x80000000, above int.MaxValue. For example,
 * FN | TEL is 0x82.
 */
namespace SyreVan.GridPhone.PhoneBookAccessProfile
{

    /// <summary>
    /// vCard Service Attribute Values
    /// <para/>
    /// https://www.bluetooth.org/Technical/Specifications/adopted.htm - (Phone Book Access - Client PullPhoneBook Request, Appendix E)
    /// </summary>
    [System.Flags]
    public enum PSMask : long
    {
        /// <summary>
        /// Zero, so HasFlag(NONE) is true for any mask.
        /// </summary>
        NONE = 0x0000000000,
        VERSION = 0x0000000001,
        FN = 0x0000000002,
        N = 0x0000000004,
        PHOTO = 0x0000000008,
        BDAY = 0x0000000010,
        ADR = 0x0000000020,
        LABEL = 0x0000000040,
        TEL = 0x0000000080,
        EMAIL = 0x0000000100,
        MAILER = 0x0000000200,
        TZ = 0x0000000400,
        GEO = 0x0000000800,
        TITLE = 0x0000001000,
        ROLE = 0x0000002000,
        LOGO = 0x0000004000,
        AGENT = 0x0000008000,
        ORG = 0x0000010000,
        NOTE = 0x0000020000,
        REV = 0x0000040000,
        SOUND = 0x0000080000,
        URL = 0x0000100000,
        UID = 0x0000200000,
        KEY = 0x0000400000,
        NICKNAME = 0x0000800000,
        CATEGORIES = 0x0001000000,
        PROID = 0x0002000000,
        CLASS = 0x0004000000,
        SORT_STRING = 0x0008000000,
        X_IRMC_CALL_DATETIME = 0x0010000000,
        X_BT_SPEEDDIALKEY = 0x0020000000,
        X_BT_UCI = 0x0040000000,
        X_BT_UID = 0x0080000000,
    }
}
