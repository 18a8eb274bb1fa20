/*
 * Describes the contacts command that shows SMS messages from the contact being edited, as one
 * lazily created instance. It supplies fixed texts, sort index 11, a synchronous blocking
 * execution type and one symbol file.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class SmsCommandDefinition : CommandDefinition
    {
        private static SmsCommandDefinition _instance;
        public static SmsCommandDefinition Instance
        {
            get
            {
                // Built on first access, then returned unchanged.
                return _instance ?? (_instance = new SmsCommandDefinition());
            }
        }

        private SmsCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.Sms"; }
        }

        public override string DisplayName
        {
            get { return "Show SMS messages".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            get { return "Display SMS messages from the contact being edited.".T("Contacts"); }
        }

        public override string DisplayDescription
        {
            // The full description extends the short one by naming the SMS messages cell.
            get { return "Display SMS messages from the contact being edited in the SMS messages cell.".T("Contacts"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            get { return 11; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The same mode is returned for any parameters.
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields one name when enumerated; the language is not used.
            yield return "sms-message.wmf";
        }
    }
}
