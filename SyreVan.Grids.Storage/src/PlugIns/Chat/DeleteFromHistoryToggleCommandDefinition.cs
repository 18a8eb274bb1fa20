/*
 * Defines the toggle command for removing a chat history message as a lazily built shared
 * instance. It supplies the ID, translated name and descriptions, indicator text, on and off
 * option texts, chat category, sort index and one symbol file. Toggle behaviour itself comes from
 * ToggleCommandDefinition.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Chat
{
    public class DeleteFromHistoryToggleCommandDefinition : ToggleCommandDefinition
    {
        private static DeleteFromHistoryToggleCommandDefinition _instance;
        /// <summary>
        /// Built on first access and reused afterwards; the constructor is private.
        /// </summary>
        public static DeleteFromHistoryToggleCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new DeleteFromHistoryToggleCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Chat.DeleteFromHistory"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Remove from chat history", "Chat"); }
        }

        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Remove a message from your chat history.", "Chat"); }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Remove a message from your chat history.\n\nAfter selecting this command, select the chat history message that you want to remove.", "Chat"); }
        }

        /// <summary>
        /// This text and the two option texts below are translated under the "Prediction" context,
        /// not "Chat", so their translations are looked up there.
        /// </summary>
        public override string DisplayIndicatorDescription
        {
            get { return StringTranslator.T("Change colour when ready to remove.", "Prediction"); }
        }

        public override string OnOptionText
        {
            get { return StringTranslator.T("Ready to remove", "Prediction"); }
        }

        public override string OffOptionText
        {
            get { return StringTranslator.T("Cancel removing", "Prediction"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Chat; }
        }

        /// <summary>
        /// Sort index 11, the same value MoreHistoryCommandDefinition uses, and that command is
        /// also in the chat category.
        /// </summary>
        public override int SortIndex
        {
            get { return 11; }
        }

        /// <summary>
        /// The language is ignored; one symbol name is yielded for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "history_off.wmf";
        }

        private DeleteFromHistoryToggleCommandDefinition()
        {
        }
    }
}
