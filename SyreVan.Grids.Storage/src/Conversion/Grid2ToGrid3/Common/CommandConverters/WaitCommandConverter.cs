/*
 * Converts the Grid 2 "wait" command into CommandExecution.Wait, turning parameter 1, a number of
 * seconds, into the Grid 3 wait time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Miscellaneous;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class WaitCommandConverter : SingleCommandConverter
    {
        public WaitCommandConverter() : base("wait", "CommandExecution.Wait", false)
        {
        }

        protected override void ConvertParameters(IReadOnlyDictionary<int, Grid2.Common.CommandParameter> g2CommandParameters, CommandConversionContext context, Command g3Command)
        {
            var duration = g2CommandParameters.ContainsKey(1) && !string.IsNullOrEmpty(g2CommandParameters[1].Value) ? TimeSpan.FromSeconds(System.Convert.ToDouble(g2CommandParameters[1].Value, NumberFormatInfo.InvariantInfo)) : TimeSpan.Zero;
            WaitCommandDefinition.SetWaitTime(g3Command.Parameters, duration);
        }
    }
}
