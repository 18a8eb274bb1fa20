/*
 * Describes the chat history auto content cell type. It gives the subtype key "Chat.History",
 * translated name and descriptions, the text for the cell's command, the chat category and an
 * image. It ties the cell type to MoreHistoryCommandDefinition, the paging command for history
 * entries that do not fit in the available cells.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Chat.AutoContentCells
{
    public class HistoryAutoContentInfo : AutoContentInfoDefinitionBase
    {
        /// <summary>
        /// Readonly and built when the type is initialised, so the same instance is returned for
        /// the life of the process.
        /// </summary>
        public static readonly HistoryAutoContentInfo Instance = new HistoryAutoContentInfo();

        private HistoryAutoContentInfo()
        {
        }

        public override string CellSubType
        {
            get { return "Chat.History"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Chat history", "Auto Content Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return StringTranslator.T("Display messages from your chat history.", "Auto Content Cell Types"); }
        }

        public override string LongDescription
        {
            get { return StringTranslator.T("Chat history auto content cells display the messages in your chat history.\n\nEach time you speak a message from the chat writing area it is added to your chat history.\n\nWhen you type in the chat writing area, the chat history auto content cells display suggestions that match what you are typing.\n\nSelecting a chat history auto content cell will put the message into the chat writing area.", "Auto Content Cell Types"); }
        }

        public override string CommandDescription
        {
            get { return StringTranslator.T("Write the message into the writing area.", "Auto Content Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Chat; }
        }

        /// <summary>
        /// Returns the shared MoreHistoryCommandDefinition, whose content name "chat history" fills
        /// the placeholder in the paging command's texts.
        /// </summary>
        public override AutoContentPageCommandDefinition PageCommandDefinition
        {
            get { return MoreHistoryCommandDefinition.Instance; }
        }

        public override ISymbol Image
        {
            // A new LibrarySymbol is built on each read, always with the same library path.
            get { return new LibrarySymbol("[GRID3X]history.wmf"); }
        }
    }
}
