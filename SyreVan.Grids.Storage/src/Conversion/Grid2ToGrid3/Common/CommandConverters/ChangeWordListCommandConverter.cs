/*
 * Converts the Grid2 "type.wordlist" command into a Grid3 "Prediction.ChangeWordList" command that
 * carries a word list. The list is loaded through the conversion context's local data serializer
 * and converted with the cell's grid context before it is attached to the command. Reverse
 * conversion produces nothing.
 */
using JetBrains.Annotations;

using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Prediction;

using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class ChangeWordListCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds { get { yield return "type.wordlist"; } }
        public override IEnumerable<string> G3CommandIds { get { yield return "Prediction.ChangeWordList"; } }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            var result = Command.FromCommandID("Prediction.ChangeWordList");
            ConvertParameters(g2Command.Parameters, context, result);
            yield return result;
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }

        /// <summary>
        /// Parameter 1 names the word list. A value "animals" gives the file name "-animals.xml"
        /// and the list name "-animals". Both are passed to Grid2.Grids.WordList.CreateOrLoad, and
        /// WordListConverter then turns the result into a Grid3 list.
        /// </summary>
        private static void ConvertParameters(IReadOnlyDictionary<int, CommandParameter> g2CommandParameters, CommandConversionContext context, Command g3Command)
        {
            Grid3.Grids.WordList? wordList = null;
            if (g2CommandParameters.ContainsKey(1))
            {
                var wordListFileName = string.Format("-{0}.xml", g2CommandParameters[1].Value);
                var wordListName = "-" + g2CommandParameters[1].Value;
                wordList = WordListConverter.Convert(Grid2.Grids.WordList.CreateOrLoad(context.LocalDataSerializer, wordListFileName, wordListName), context.CellContext.GridContext, null);
            }
            // The command still gets a new empty Grid3 word list when parameter 1 is absent or the
            // converter returns null, so this parameter is set in every case.
            ChangeWordListCommandDefinition.SetWordList(g3Command.Parameters, wordList ?? new Grid3.Grids.WordList());
        }
    }
}
