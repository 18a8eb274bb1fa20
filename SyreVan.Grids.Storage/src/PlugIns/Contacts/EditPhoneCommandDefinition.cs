/*
 * Describes the contacts command whose texts concern editing an SMS sender's contact details,
 * exposed through one lazily created instance. Unlike several contacts commands it keeps distinct
 * short and full descriptions, and it runs synchronously and blocking with sort index 5.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class EditPhoneCommandDefinition : CommandDefinition
    {
        private static EditPhoneCommandDefinition _instance;
        public static EditPhoneCommandDefinition Instance
        {
            get
            {
                // Created on first read and cached in _instance for later reads.
                return _instance ?? (_instance = new EditPhoneCommandDefinition());
            }
        }

        private EditPhoneCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.EditPhone"; }
        }

        public override string DisplayName
        {
            get { return "Edit phone number".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            get { return "Edit the SMS sender's contact information.".T("Contacts"); }
        }

        public override string DisplayDescription
        {
            // Two spaces separate the sentences; the exact literal, spacing included, is what T
            // receives.
            get { return "Open the sender of an SMS in the contacts editor.  If this person is not in your contacts, they will be added.".T("Contacts"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            get { return 5; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields one symbol name; the language argument is unused.
            yield return "phone_up.wmf";
        }
    }
}
