/*
 * Defines a shared auto content command that sets only its ID and an empty symbol list. Its texts,
 * category, parameters and execution type come from AutoContentPageCommandDefinitionBase.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.AutoContent
{
    public class ActivateAutoContentCommandDefinition : AutoContentPageCommandDefinitionBase
    {
        private static ActivateAutoContentCommandDefinition _instance;
        public static ActivateAutoContentCommandDefinition Instance
        {
            // Built on first access and reused afterwards; the constructor is private.
            get { return _instance ?? (_instance = new ActivateAutoContentCommandDefinition()); }
        }

        public override string ID
        {
            get { return "AutoContent.Activate"; }
        }

        /// <summary>
        /// Yields nothing, so this command adds no symbol files in any language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield break;
        }

        private ActivateAutoContentCommandDefinition()
        {
        }
    }
}
