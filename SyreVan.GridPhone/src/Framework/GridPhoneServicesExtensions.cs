/*
 * Maps a live connection object to the service it provides by testing its runtime type in a fixed
 * order. Any type outside the five known ones throws, so each new connection class needs a branch
 * here.
 */
using SyreVan.GridPhone.HandsFree;
using SyreVan.GridPhone.HandsFreeProfileDriver;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.PhoneBookAccessProfile;
using System;

namespace SyreVan.GridPhone.Framework
{
    public static class GridPhoneServicesExtensions
    {
        public static GridPhoneServices ToServiceEnum(this IGridPhoneConnection connection)
        {
            if (connection is HandsFreeConnection)
                return GridPhoneServices.HandsFree;
            if (connection is ScoServerConnection)
                return GridPhoneServices.HandsFreeAudio;
            if (connection is PhonebookAccessConnection)
                return GridPhoneServices.Phonebook;
            if (connection is MessageAccessConnection)
                return GridPhoneServices.Messaging;
            if (connection is MessageNotificationListener)
                return GridPhoneServices.MessagingNotifications;
            // A null connection matches no branch and reaches this line, where GetType throws a
            // NullReferenceException.
            throw new ArgumentException("Unknown IGridPhoneConnection type - " + connection.GetType().Name);
        }
    }
}
