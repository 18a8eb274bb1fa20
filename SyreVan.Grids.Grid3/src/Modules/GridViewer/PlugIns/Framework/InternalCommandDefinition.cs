/*
 * Base for command definitions that stay out of the command browser. Every display text is null,
 * the category is fixed to Grid3, and no symbol references are returned; these members are sealed,
 * so subclasses cannot change them.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework
{
    public abstract class InternalCommandDefinition : CommandDefinition
    {
        public sealed override string DisplayName => null;
        public sealed override string DisplayShortDescription => null;
        public sealed override string DisplayDescription => null;
        public sealed override CommandCategory Category => CommandCategories.Grid3;
        public sealed override bool IsDisplayedInBrowser => false;
        protected sealed override IEnumerable<string> GetSymbolReferences(string language) => Enumerable.Empty<string>();
    }
}
