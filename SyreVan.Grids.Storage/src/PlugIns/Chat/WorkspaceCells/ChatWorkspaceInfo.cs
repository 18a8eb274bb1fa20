/*
 * Describes the chat writing area workspace cell type. It has the subtype key "Chat", translated
 * name and descriptions, the chat category, the text shown in edit mode and a library image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Chat.WorkspaceCells
{
    public class ChatWorkspaceInfo : WorkspaceInfoDefinitionBase
    {
        /// <summary>
        /// Created once when the type is initialised and shared; the private constructor prevents
        /// other instances.
        /// </summary>
        public static ChatWorkspaceInfo Instance = new ChatWorkspaceInfo();
        
        private ChatWorkspaceInfo()
        {
        }

        public override string CellSubType
        {
            get { return "Chat"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Chat writing area", "Workspace Types"); }
        }

        public override string ShortDescription
        {
            get { return StringTranslator.T("Compose messages to speak aloud.", "Workspace Types"); }
        }

        public override string LongDescription
        {
            get
            {
                return StringTranslator.T("The chat writing area is for composing messages to speak aloud.\n\nMessages spoken from the chat writing area will be stored in your chat history.", "Workspace Types");
            }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Chat; }
        }

        /// <summary>
        /// Translated under the "Workspace" context, unlike this class's other texts, which use
        /// "Workspace Types".
        /// </summary>
        public override string EditModeText
        {
            get { return StringTranslator.T("Write chat sentences here.", "Workspace"); }
        }

        public override ISymbol Image
        {
            // A new LibrarySymbol is built on each read, so callers get separate objects with the
            // same library path.
            get { return new LibrarySymbol("[GRID3X]writing.wmf"); }
        }
    }
}
