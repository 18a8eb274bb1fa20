/*
 * Gives word processor commands the WordProcessor category and a
 * SynchronousSingleActivationNonBlocking execution type; subclasses can override either, and the
 * document commands override the category.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public abstract class WordProcessorCommandDefinitionBase : CommandDefinition
    {
        public override CommandCategory Category
        {
            get { return CommandCategories.WordProcessor; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
    }
}
