/*
 * Describes the auto-content cell type "Sms.Contacts", which lists SMS contacts. The list is
 * sorted alphabetically and indexed, pages through MoreSmsContactsCommandDefinition and is drawn
 * with a contact symbol. The single shared Instance is created when the class is initialised, and
 * the private constructor keeps it the only one.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms.AutoContentCells
{
    public class SmsContactsAutoContentInfo : AutoContentInfoDefinitionBase
    {
        public static readonly SmsContactsAutoContentInfo Instance = new SmsContactsAutoContentInfo();

        private SmsContactsAutoContentInfo() {}

        public override string CellSubType => "Sms.Contacts";

        public override string DisplayName => StringTranslator.T("SMS contacts", "Auto Content Cell Types");

        public override string ShortDescription => StringTranslator.T("Displays contacts for sending SMS messages.", "Auto Content Cell Types");

        /// <summary>
        /// The three constant pieces join into one string before the call, so the whole text, blank
        /// line included, reaches StringTranslator.T as a single entry.
        /// </summary>
        public override string LongDescription => StringTranslator.T("Displays contacts for sending SMS messages." +
                                                                     "\n\n" +
                                                                     "Selecting a contact will display messages to or from this contact in the SMS cell, and the SMS writing area can be used to send a message to this contact.", "Auto Content Cell Types");

        public override string CommandDescription => StringTranslator.T("Display messages to or from this contact in SMS messages.", "Auto Content Cell Types");

        public override CommandCategory Category => CommandCategories.Sms;

        public override AutoContentPageCommandDefinition PageCommandDefinition => MoreSmsContactsCommandDefinition.Instance;

        /// <summary>
        /// Combines two flags with a bitwise OR, so the cell is both sorted alphabetically and
        /// indexed.
        /// </summary>
        public override AutoContentIndexing Indexing => AutoContentIndexing.SortAlphabetical | AutoContentIndexing.Index;

        /// <summary>
        /// Creates a new LibrarySymbol on each read.
        /// </summary>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]contact.wmf");
    }
}
