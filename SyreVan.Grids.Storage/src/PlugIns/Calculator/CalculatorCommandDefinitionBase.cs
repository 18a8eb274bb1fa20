/*
 * Gives every calculator command the calculator category and, whatever its parameters, the same
 * synchronous, single-activation, non-blocking execution type.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public abstract class CalculatorCommandDefinitionBase : CommandDefinition
    {
        public override CommandCategory Category
        {
            get { return CommandCategories.Calculator; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
    }
}
