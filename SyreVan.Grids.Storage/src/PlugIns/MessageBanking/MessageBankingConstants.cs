/*
 * Provides the identifiers for message banking: two auto-content cell IDs and the commands for
 * categories, recordings and recording. All of them start with "MessageBanking".
 */
using SyreVan.Grids.Storage.PlugIns.Photos;

namespace SyreVan.Grids.Storage.PlugIns.MessageBanking
{
    #region Constants

    public static class MessageBankingConstants
    {
        public const string MessageBankingPlugInID = "MessageBanking";
        private const string ID = MessageBankingPlugInID;
        /// <summary>
        /// Equals the plug-in identifier itself, "MessageBanking", with no suffix, while the
        /// recordings cell adds ".Recordings".
        /// </summary>
        public const string MessageBankingCategoriesAutoContentCellID = ID;
        public const string MessageBankingRecordingsAutoContentCellID = ID + ".Recordings";
        internal const string MoreCategoriesCommandID = ID + ".MoreCategories";
        internal const string MoreRecordingsCommandID = ID + ".MoreRecordings";
        internal const string MessageCategoryCommandID = ID + ".MessageCategory";
        internal const string AllCategoriesCommandID = ID + ".AllCategories";
        internal const string RecordCommandID = ID + ".Record";
    }

    #endregion Constants
}
