/*
 * Base for converters whose Grid 3 command is picked by id alone and whose parameters map by
 * position. Subclasses supply ConvertId and ConvertIdBack, and a null from either means no command
 * is produced in that direction.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public abstract class SimpleCommandConverter : CommandConverter
    {
        protected abstract string ConvertId(string g2CommandId);
        protected abstract string ConvertIdBack(string g3CommandId);

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            var g3CommandId = ConvertId(g2Command.Id);
            if (g3CommandId != null)
            {
                var g3Command = Command.FromCommandID(g3CommandId);
                ConvertParameters(g2Command.Parameters, context, g3Command);
                yield return g3Command;
            }
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            var g2CommandId = ConvertIdBack(g3Command.Id);
            if (g2CommandId != null)
            {
                yield return new Grid2.Common.Command
                {
                    Id = g2CommandId,
                    Parameters = ConvertParametersBack(g3Command.Parameters)
                };
            }
        }

        protected virtual void ConvertParameters(IReadOnlyDictionary<int, CommandParameter> g2CommandParameters, CommandConversionContext context, Command g3Command)
        {
            foreach (var kvp in g2CommandParameters)
            {
                // Grid 2 parameter keys are 1-based positions in the Grid 3 command's parameter
                // order: key 1 sets the first parameter, key 2 the second. Keys past the number of
                // Grid 3 parameters are skipped, so a Grid 3 command with two parameters ignores
                // P3.
                if (g3Command.Parameters.Count > kvp.Key - 1)
                {
                    var g3ParamName = g3Command.Parameters.ElementAt(kvp.Key - 1).Key;
                    g3Command.Parameters[g3ParamName].Value = kvp.Value.Value;
                }
            }
        }

        protected virtual Dictionary<int, CommandParameter> ConvertParametersBack(ParameterDictionary g3CommandParameters)
        {
            // The reverse numbers each parameter by its 1-based position in enumeration order and
            // stores its value as a string.
            return g3CommandParameters.ToDictionary(
                p => g3CommandParameters.ToList().IndexOf(p) + 1,
                p => new CommandParameter(p.Value.Value.ToString())
            );
        }
    }
}
