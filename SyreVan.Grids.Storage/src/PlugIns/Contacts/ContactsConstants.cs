namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    /// <summary>
    /// Common internal defitions for the Contacts plug-in.
    /// </summary>
    public static class ContactsConstants
    {
        /// <summary>
        /// The commonly used plugin ID for the Contacts plugin.
        /// </summary>
        public const string ContactsPlugInID = "Contacts";

        /// <summary>
        /// The commonly used ID for the contacts querying autocontent cell.
        /// </summary>
        public const string ContactsAutoContentCellID = "Contacts.Contacts";

        /// <summary>
        /// The commonly used ID for the contact pictures querying autocontent cell.
        /// </summary>
        public const string ContactPicturesAutoContentCellID = "Contacts.Pictures";

        #region Command Ids

        internal const string MoreContactsCommandId = ContactsPlugInID + ".MoreContacts";
        internal const string MoreContactPicturesCommandId = ContactsPlugInID + ".MoreContactPictures";

        internal const string AttachPhotoCommandId = ContactsPlugInID + ".AttachPhoto";
        internal const string ClearPhotoCommandId = ContactsPlugInID + ".ClearPhoto";

        internal const string NewCommandId = ContactsPlugInID + ".New";
        internal const string DeleteCommandId = ContactsPlugInID + ".Delete";
        internal const string SelectPhotoCommandId = ContactsPlugInID + ".SelectPhoto";
        internal const string PhoneCommandId = ContactsPlugInID + ".Phone";
        internal const string SmsCommandId = ContactsPlugInID + ".Sms";
        internal const string EmailCommandId = ContactsPlugInID + ".Email";
        internal const string EditNameCommandId = ContactsPlugInID + ".EditName";
        internal const string EditPhoneCommandId = ContactsPlugInID + ".EditPhone";
        internal const string EditEmailCommandId = ContactsPlugInID + ".EditEmail";
        internal const string CopyContactToEnvironmentControlActionQueueCommandId = ContactsPlugInID + ".CopyContactToEnvironmentControlActionQueue";

        #endregion
    }
}
