using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using G2Command = SyreVan.Grids.Storage.Grid2.Common.Command;
using G3CommandDefinition = SyreVan.Grids.Storage.Grid3.Common.CommandDefinition;
using G3Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class SetPhraseCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                /*
                 * If sound is on, readback of the phrase will be triggered. \
                 * P1: index of the word slot. From left-to-right or top- to-bottom.
                 * In row-matrix or vertical matrix respectively. \
                 * "Word 1" is index 0 and so forth.
                 * If this arg is missing then all the word slots are cleared.
                 * P2: Grid filename, if missing save-phrase command (command.savephrase) \
                 * uses the currently active grid. With filename, .gridset should be omitted.
                 */
                yield return "action.setphrase";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Prediction.DeleteWord";
            }
        }

        protected override IEnumerable<G3Command> OnConvert(G2Command g2Command, CommandConversionContext context)
        {
            if (g2Command.Parameters.ContainsKey(2) && !string.IsNullOrWhiteSpace(g2Command.Parameters[2].Value))
            {
                yield break;
            }
            var g3Command = new G3Command(Storage.PlugIns.Prediction.DeleteWordListItemToggleCommandDefinition.Instance);
            Storage.PlugIns.Prediction.DeleteWordListItemToggleCommandDefinition.SetLocation(g3Command.Parameters, Storage.PlugIns.Prediction.DeleteFromWordListLocation.CellIndex);
            if (g2Command.Parameters.ContainsKey(1))
            {
                Storage.PlugIns.Prediction.DeleteWordListItemToggleCommandDefinition.SetItemIndex(g3Command.Parameters, int.Parse(g2Command.Parameters[1].Value) - 1);
            }
            yield return g3Command;

        }

        protected override IEnumerable<G2Command> OnConvertBack(G3Command g3Command)
        {
            yield break;
        }
    }
}
