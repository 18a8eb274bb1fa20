using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// Common internal definitions for the Email plug-in.
    /// </summary>
    public static class EmailConstants
    {
        /// <summary>
        /// The commonly used plugin ID for the Email plugin.
        /// </summary>
        public const string EmailPlugInID = "Email";

        /// <summary>
        /// The ID for the email messages live cell.
        /// </summary>
        public const string EmailMessagesLiveCellID = EmailPlugInID + ".Messages";

        /// <summary>
        /// The ID for the email notifications live cell.
        /// </summary>
        public const string EmailNotificationLiveCellID = EmailPlugInID + ".Notifications";

        /// <summary>
        /// The commonly used ID for the contacts querying autocontent cell.
        /// </summary>
        public const string EmailContactsAutoContentCellID = EmailPlugInID + ".Contacts";

        #region Command Ids

        internal const string MoreContactsCommandId = EmailPlugInID + ".MoreContacts";
        internal const string PreviousCommandId = EmailPlugInID + ".Previous";
        internal const string NextCommandId = EmailPlugInID + ".Next";
        internal const string BackCommandId = EmailPlugInID + ".Back";
        internal const string OpenCommandId = EmailPlugInID + ".Open";
        internal const string SendCommandId = EmailPlugInID + ".Send";
        internal const string SendNowCommandId = EmailPlugInID + ".SendNow";
        internal const string SpeakCommandId = EmailPlugInID + ".Speak";
        internal const string DeleteCommandId = EmailPlugInID + ".Delete";
        internal const string ReplyCommandId = EmailPlugInID + ".Reply";
        internal const string ForwardCommandId = EmailPlugInID + ".Forward";
        internal const string NewCommandId = EmailPlugInID + ".New";
        internal const string EditContactCommandId = EmailPlugInID + ".EditContact";
        internal const string AttachPhotoCommandId = EmailPlugInID + ".AttachPhoto";
        internal const string ClearAttachmentsCommandId = EmailPlugInID + ".ClearAttachments";
        internal const string SaveAttachmentCommandId = EmailPlugInID + ".SaveAttachment";
        internal const string SetRecipientCommandId = EmailPlugInID + ".SetRecipient";
        internal const string ClearRecipientCommandId = EmailPlugInID + ".ClearRecipient";

        #endregion

    }
}
