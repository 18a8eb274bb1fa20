/*
 * Describes a hidden navigation command as a single instance created on first access to Instance.
 * Every display string is null, IsDisplayedInBrowser is false and it names no symbol pictures, so
 * it carries no user-facing text. It still reports PreventSelfClosing as true and runs as
 * SynchronousSingleActivationBlocking.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class SelfCloseCommandDefinition : CommandDefinition
    {
        private static SelfCloseCommandDefinition _instance;
        public static SelfCloseCommandDefinition Instance => _instance ?? (_instance = new SelfCloseCommandDefinition());
        public override string ID => "Jump.SelfClose";
        public override string DisplayName => null;
        public override string DisplayShortDescription => null;
        public override string DisplayDescription => null;
        public override CommandCategory Category => CommandCategories.Navigation;
        public override bool IsDisplayedInBrowser => false;
        public override bool PreventSelfClosing => true;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Returns an empty sequence directly instead of an iterator, so callers receive a
            // sequence with no items.
            return Enumerable.Empty<string>();
        }

        private SelfCloseCommandDefinition()
        {
        }
    }
}
