/*
 * Selects a contact pull or a call-history pull.
 */
using System.Net.Sockets;

namespace SyreVan.GridPhone.PhoneBookAccessProfile
{
    public enum PhonebookRequestType
    {
        PullPhonebook,
        CallLog
    };
}
