using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using GridImage = SyreVan.Grids.Storage.Grid3.Grids.GridImage;
using WordListItem = SyreVan.Grids.Storage.Grid3.Grids.WordListItem;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class PredictThisCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "type.predictthis";
                yield return "type.predictthis2";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Prediction.PredictThis";
            }
        }

        protected override IEnumerable<Command> OnConvert(
            Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            var g3Command = Command.FromCommandID("Prediction.PredictThis");
            ConvertParameters(g2Command,  g2Command.Parameters, context, g3Command);
            yield return g3Command;
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }

        private static void ConvertParameters(Grid2.Common.Command command,
            IReadOnlyDictionary<int, CommandParameter> g2CommandParameters, CommandConversionContext context,
            Command g3Command)
        {
            switch (command.Id)
            {
                case "type.predictthis":
                    // Returns a grid cell with a list words
                    // P1: P1 defines the words in the grid
                    // All: Words are on a single row if the option below is checked
                    // Pictures: Object pictures re-created from the text filled into the word cells if checked. 

                    // NOTE: P2 is the flags of the command which is handled in CommandConverter
                    var withPictures = g2CommandParameters[1].Value == "1";
                    var wordList = new Grid3.Grids.WordList(g2CommandParameters.Where(kvp => kvp.Key > 1).Select(kvp => kvp.Value).Select(p =>
                    {
                        var picture = withPictures ? context.CellContext.GridContext.PictureSearchService.SearchOne(p.Value, true) : null;
                        
                        var word = new WordListItem(Text.ObjectModel.TextBase.FromString(p.Value.Trim(), picture));
                        if (picture != null)
                        {
                            word.Image = new GridImage {SymbolReference = picture.PictureReference};
                        }

                        return word;
                    }));
                    PredictThisCommandDefinition.SetWordList(g3Command.Parameters, wordList);
                    break;
                case "type.predictthis2":
                    // Returns a grid cell with a list words from P1 that is populate with P1 Grid 
                    // P1: P1 is a number referring to a local word list file with the file suffix of "-{P1}.xml"
                    // NOTE: P2 is the flags of the command which is handled in CommandConverter

                    Grid3.Grids.WordList g3WordList = null;
                    if (g2CommandParameters.ContainsKey(1))
                    {
                        var filename = $"-{g2CommandParameters[1].Value}.xml";
                        var g2WordList = Grid2.Grids.WordList.CreateOrLoad(context.LocalDataSerializer, filename,
                            "-" + g2CommandParameters[1].Value);
                        g3WordList = Conversion.Grid2ToGrid3.Grids.WordListConverter.Convert(g2WordList, context.CellContext.GridContext);
                    }

                    PredictThisCommandDefinition.SetWordList(g3Command.Parameters, g3WordList ?? new Grid3.Grids.WordList());
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
