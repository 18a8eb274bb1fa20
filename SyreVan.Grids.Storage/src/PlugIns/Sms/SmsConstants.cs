/*
 * Gives the SMS plug-in identifiers: live cells for messages and notifications, the contacts
 * auto-content cell, and commands to browse, open, send, speak, delete and forward messages and to
 * edit or select contacts. Each value is "Sms." plus a suffix.
 */
namespace SyreVan.Grids.Storage.PlugIns.Sms
{
    #region Constants

    public static class SmsConstants
    {
        public const string SmsPlugInID = "Sms";
        private const string ID = SmsPlugInID;
        public const string SmsMessagesLiveCellID = ID + ".Messages";
        public const string SmsNotificationLiveCellID = ID + ".Notifications";
        /// <summary>
        /// "Sms.Contacts" has the same suffix as "Phone.Contacts"; only the prefix keeps the two
        /// auto-content cells distinct.
        /// </summary>
        public const string SmsAutoContentCellID = ID + ".Contacts";
        internal const string MoreContactsCommandId = ID + ".MoreContacts";
        internal const string PreviousCommandId = ID + ".Previous";
        internal const string NextCommandId = ID + ".Next";
        internal const string BackCommandId = ID + ".Back";
        internal const string OpenCommandId = ID + ".Open";
        internal const string SendCommandId = ID + ".Send";
        internal const string SendNowCommandId = ID + ".SendNow";
        internal const string SpeakCommandId = ID + ".Speak";
        internal const string DeleteCommandId = ID + ".Delete";
        internal const string ForwardCommandId = ID + ".Forward";
        /// <summary>
        /// Prefixed as "Sms.EditContact", unlike the phone edit-contact identifier, which is the
        /// bare "EditContact".
        /// </summary>
        internal const string EditContactCommandId = ID + ".EditContact";
        internal const string SelectContactCommandId = ID + ".SelectContact";
    }

    #endregion Constants
}
