/*
 * Maps the Grid 2 "changeuser" command to Settings.ChangeGridSet, copying parameter 1 unchanged as
 * the grid set name.
 */
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Settings;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    internal class ChangeGridSetCommandConverter : SingleCommandConverter
    {
        public ChangeGridSetCommandConverter()
            : base("changeuser", "Settings.ChangeGridSet", false)
        {
        }

        protected override void ConvertParameters(IReadOnlyDictionary<int, CommandParameter> g2CommandParameters, CommandConversionContext context, Command g3Command)
        {
            // Without parameter 1, the command is produced with no grid set name set.
            if (g2CommandParameters.ContainsKey(1))
            {
                var userSettingsName = g2CommandParameters[1].Value;
                ChangeGridSetCommandDefinition.SetGridSetName(g3Command.Parameters, userSettingsName);
            }
        }
    }
}
