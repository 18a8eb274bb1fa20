/*
 * Describes the contacts command that puts the current contact's email address into the message
 * being composed, as one lazily created instance. It returns fixed texts, category, sort index 12
 * and a synchronous blocking execution type, and reuses the mail symbol also used by
 * EditEmailCommandDefinition.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class EmailCommandDefinition : CommandDefinition
    {
        private static EmailCommandDefinition _instance;
        public static EmailCommandDefinition Instance
        {
            get
            {
                // First access builds the instance; afterwards the same object is returned.
                return _instance ?? (_instance = new EmailCommandDefinition());
            }
        }

        private EmailCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.Email"; }
        }

        public override string DisplayName
        {
            get { return "Write email".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            // The short form is a separate, shorter translated string rather than a copy of the
            // full description.
            get { return "Use contact's email address".T("Contacts"); }
        }

        public override string DisplayDescription
        {
            get { return "Use the current contact's email address for the message being composed in the email writing area.".T("Contacts"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            get { return 12; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The parameter dictionary is not read.
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mail.wmf";
        }
    }
}
