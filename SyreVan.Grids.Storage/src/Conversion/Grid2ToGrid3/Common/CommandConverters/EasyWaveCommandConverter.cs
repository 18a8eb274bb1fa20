/*
 * Converts the Grid2 "ecu.easywave" command into a Grid3 EasyWave transmitter command through
 * SingleCommandConverter, to which the constructor passes both ids.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class EasyWaveCommandConverter : SingleCommandConverter
    {
        public EasyWaveCommandConverter() : base("ecu.easywave", "EnvironmentControl.EasyWaveTransmitter", acceptsGridCells: false)
        {
        }

        /// <summary>
        /// Sets the transmitter to send a single press and copies parameter 1 as the button id.
        /// Parameter 1 is read directly, with no presence check of the kind
        /// EvoAssistCommandConverter makes.
        /// </summary>
        protected override void ConvertParameters(IReadOnlyDictionary<int, CommandParameter> g2CommandParameters, [NotNull] CommandConversionContext context, Command g3Command)
        {
            RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(g3Command.Parameters, TransmitterCommandType.SinglePress);
            EasyWaveTransmitterCommandDefinition.SetButtonId(g3Command.Parameters, g2CommandParameters[1].Value);
        }

    }
}
