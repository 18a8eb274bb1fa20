/*
 * Overall link states, plus the five service kinds that are tracked separately for each phone.
 */
namespace SyreVan.GridPhone.Framework
{
    public enum GridPhoneStatus
    {
        Disconnected,
        Disconnecting,
        Pairing,
        Connecting,
        Connected,
    }

    public enum GridPhoneServices
    {
        HandsFree, Phonebook, Messaging, HandsFreeAudio, MessagingNotifications
    }
}
