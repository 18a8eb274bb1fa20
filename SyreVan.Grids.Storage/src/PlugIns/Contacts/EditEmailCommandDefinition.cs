/*
 * Describes the command that edits a contact's email address, exposed through one lazily created
 * instance. All members return constants or translated text; the command runs synchronously and
 * blocking and shares the mail symbol with EmailCommandDefinition.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class EditEmailCommandDefinition : CommandDefinition
    {
        private static EditEmailCommandDefinition _instance;
        public static EditEmailCommandDefinition Instance
        {
            get
            {
                // Lazy creation on first access; later reads reuse the instance.
                return _instance ?? (_instance = new EditEmailCommandDefinition());
            }
        }

        private EditEmailCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.EditEmail"; }
        }

        public override string DisplayName
        {
            get { return "Edit email address".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            // Delegates to DisplayDescription, so one translated string serves both.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Edit the email address of a contact.".T("Contacts"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            // Sort index 6, between EditPhone at 5 and SelectPhoto at 7 among the contacts
            // commands.
            get { return 6; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mail.wmf";
        }
    }
}
