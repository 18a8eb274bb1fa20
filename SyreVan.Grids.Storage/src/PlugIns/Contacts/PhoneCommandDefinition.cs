/*
 * Describes the contacts command that copies the selected contact's phone number into the dialler,
 * as one lazily created instance. It returns fixed texts, sort index 10 and a synchronous blocking
 * execution type, and keeps separate short and full descriptions.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class PhoneCommandDefinition : CommandDefinition
    {
        private static PhoneCommandDefinition _instance;
        public static PhoneCommandDefinition Instance
        {
            get
            {
                // First read constructs, later reads reuse the cached object.
                return _instance ?? (_instance = new PhoneCommandDefinition());
            }
        }

        private PhoneCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.Phone"; }
        }

        public override string DisplayName
        {
            get { return "Dial contact".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            get { return "Use the contact's phone number.".T("Contacts"); }
        }

        public override string DisplayDescription
        {
            get { return "Copy the phone number of the selected contact into the phone dialler.".T("Contacts"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            // Sort index 10 sits between MoreContactPictures at 9 and Sms at 11.
            get { return 10; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields one symbol name, different from the phone-1 file used by the copy-to-queue
            // command.
            yield return "phone-contact.wmf";
        }
    }
}
