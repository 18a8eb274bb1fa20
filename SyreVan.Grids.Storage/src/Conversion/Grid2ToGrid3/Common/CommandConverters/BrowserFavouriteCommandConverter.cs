/*
 * Turns the Grid 2 "browser.favourite" command into one Grid 3 command that toggles inserting an
 * internet favourite. It claims no Grid 3 ids, so the helper never sends commands back here.
 */
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class BrowserFavouriteCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get { yield return "browser.favourite"; }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get { yield break; }
        }

        protected override IEnumerable<Grid3.Common.Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            var g3Command = new Grid3.Common.Command(InsertInternetFavouriteToggleCommandDefinition.Instance);
            // The location is always the end of the list, and the Grid 2 parameters are not read.
            InsertInternetFavouriteToggleCommandDefinition.SetLocation(g3Command.Parameters, AddToAutoContentLocation.EndOfList);
            yield return g3Command;
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break; // This is a bidirectional converter. Converting them both ways is too error prone, so we just don't do it.
        }
    }
}
