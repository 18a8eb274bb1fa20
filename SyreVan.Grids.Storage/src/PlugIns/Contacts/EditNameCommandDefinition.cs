/*
 * Describes the command that edits a contact's name, served as one lazily created instance whose
 * members return fixed or translated values. It is a contacts command with sort index 4 that runs
 * synchronously and blocking, and its symbol name also appears in the contacts auto content cell's
 * image reference.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class EditNameCommandDefinition : CommandDefinition
    {
        private static EditNameCommandDefinition _instance;
        public static EditNameCommandDefinition Instance
        {
            get
            {
                // Created on first read and cached for every later one.
                return _instance ?? (_instance = new EditNameCommandDefinition());
            }
        }

        private EditNameCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.EditName"; }
        }

        public override string DisplayName
        {
            get { return "Edit name".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            // Returns DisplayDescription unchanged.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Edit the name of a contact.".T("Contacts"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            get { return 4; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Parameters are ignored; the blocking mode is always returned.
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields one name when enumerated.
            yield return "contact.wmf";
        }
    }
}
