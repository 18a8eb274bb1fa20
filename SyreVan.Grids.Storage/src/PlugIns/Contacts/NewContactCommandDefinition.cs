/*
 * Describes the command that creates a new contact, served as one lazily created instance. It has
 * the lowest sort index, 1, of the contacts commands shown and, like Delete and Copy to queue,
 * runs as a synchronous single activation that does not block.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class NewContactCommandDefinition : CommandDefinition
    {
        private static NewContactCommandDefinition _instance;
        public static NewContactCommandDefinition Instance
        {
            get
            {
                // Lazy creation on first read; the private constructor prevents other instances.
                return _instance ?? (_instance = new NewContactCommandDefinition());
            }
        }

        private NewContactCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.New"; }
        }

        public override string DisplayName
        {
            get { return "New contact".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            // Delegates to DisplayDescription so both texts match.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Create a new contact.".T("Contacts"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            get { return 1; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Fixed for any parameters passed in.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields one name; the language is ignored.
            yield return "add.wmf";
        }
    }
}
