/*
 * Describes the delete-contact command as one lazily created instance with a fixed ID, translated
 * texts, contacts category, sort index 2, a synchronous non-blocking execution type and a single
 * cross symbol.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class DeleteCommandDefinition : CommandDefinition
    {
        private static DeleteCommandDefinition _instance;
        public static DeleteCommandDefinition Instance
        {
            get
            {
                // The first read constructs the instance; every later read returns that same
                // object.
                return _instance ?? (_instance = new DeleteCommandDefinition());
            }
        }

        private DeleteCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.Delete"; }
        }

        public override string DisplayName
        {
            get { return "Delete contact".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            // Returns the full description, so both texts stay identical.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Delete the contact you are editing.".T("Contacts"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            get { return 2; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Non-blocking like New contact, whereas the editing commands return the blocking
            // variant.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Enumerated lazily; yields one file name.
            yield return "cross.wmf";
        }
    }
}
