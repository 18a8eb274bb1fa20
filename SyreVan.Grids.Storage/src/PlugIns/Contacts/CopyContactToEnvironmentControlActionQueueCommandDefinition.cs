/*
 * Describes the contacts command that copies the current contact's phone number to the Environment
 * Control action queue, served as one lazily created instance. It has the highest sort index, 13,
 * of the contacts commands shown and, unlike most of them, runs as a synchronous single activation
 * that does not block.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class CopyContactToEnvironmentControlActionQueueCommandDefinition:CommandDefinition
    {
        private static CopyContactToEnvironmentControlActionQueueCommandDefinition  _instance;
        public static CopyContactToEnvironmentControlActionQueueCommandDefinition Instance
        {
            get
            {
                // First read creates the instance; every later read returns the same object.
                return _instance ?? (_instance = new CopyContactToEnvironmentControlActionQueueCommandDefinition());
            }
        }

        private CopyContactToEnvironmentControlActionQueueCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.CopyContactToEnvironmentControlActionQueue"; }
        }

        public override string DisplayName
        {
            get { return "Copy to queue".T("Contacts"); }
        }

        public override string DisplayShortDescription
        {
            get { return "Copy the current contact's phone number to the Environment Control action queue.".T("Contacts"); }
        }

        public override string DisplayDescription
        {
            // Here the full description defers to the short one, the reverse of most commands
            // beside it; both return the same text.
            get { return DisplayShortDescription; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            get { return 13; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields one symbol name; the language is not consulted.
            yield return "phone-1.wmf";
        }
    }
}
