using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;

using G2Command = SyreVan.Grids.Storage.Grid2.Common.Command;
using G3Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using G3CommandDefinition = SyreVan.Grids.Storage.Grid3.Common.CommandDefinition;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class SaveStorePhraseCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                /*
                 * P1: index of the word slot. From left-to-right or top- to-bottom.
                 * In row-matrix or vertical matrix respectively. 
                 * "Word 1" is index 0 and so forth. 
                 * If this is missing then the phrase at the last word triggered is used.
                 * P2: Grid filename, if missing save- phrase command \
                 * (command.savephrase) uses the currently active grid. \
                 * With filename, ".gridset" should be omitted.
                 */
                yield return "action.savephrase";
                yield return "action.storephrase";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Prediction.AddToWordList";
            }
        }

        protected override IEnumerable<G3Command> OnConvert(G2Command g2Command, CommandConversionContext context)
        {
            G3Command g3Command = new G3Command(AddToWordListToggleCommandDefinition.Instance);
            switch (g2Command.Id)
            {
                case "action.savephrase":
                    AddToWordListToggleCommandDefinition.SetLocation(g3Command.Parameters, AddToAutoContentLocation.CellIndex);
                    if (g2Command.Parameters.ContainsKey(1))
                    {
                        AddToWordListToggleCommandDefinition.SetItemIndex(g3Command.Parameters, int.Parse(g2Command.Parameters[1].Value) - 1);
                    }
                    AddToWordListToggleCommandDefinition.SetAction(g3Command.Parameters, AddToWordListAction.Replace);
                    break;

                case "action.storephrase":
                    AddToWordListToggleCommandDefinition.SetLocation(g3Command.Parameters, AddToAutoContentLocation.ChooseCell);
                    AddToWordListToggleCommandDefinition.SetAction(g3Command.Parameters, AddToWordListAction.Insert);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            yield return g3Command;
        }

        protected override IEnumerable<G2Command> OnConvertBack(G3Command g3Command)
        {
            yield break;
        }
    }
}
