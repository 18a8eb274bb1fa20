/*
 * Turns a Grid 2 browser home command into a Grid 3 navigate-URL command whose URL is the Grid 2
 * user's web browser home page. It lists no Grid 3 IDs and throws on conversion back.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    /// <summary>
    /// Converts a Grid 2 home button press to a web browser navigate command
    /// </summary>
    public partial class NavigateHomeCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds { get { yield return "browser.home"; } }
    }

    public partial class NavigateHomeCommandConverter
    {
        /// <summary>
        /// No Grid 3 IDs are listed, which matches the unsupported conversion back below.
        /// </summary>
        public override IEnumerable<string> G3CommandIds { get
            {
                yield break;
            }
        }
    }

    public partial class NavigateHomeCommandConverter
    {
        protected override IEnumerable<Grid3.Common.Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
           Grid3.Common.Command command = Grid3.Common.Command.FromCommandID("WebBrowser.NavigateUrl");

            // If the grid context has no Grid 2 user, the URL is set to an empty string.
            var homePage = context.CellContext.GridContext.G2User != null ? context.CellContext.GridContext.G2User.UserSettings.Workspace.WebBrowser.HomePage : string.Empty;

            NavigateUrlCommandDefinition.SetUrl(command.Parameters, homePage);

            yield return command;
        }
    }

    public partial class NavigateHomeCommandConverter
    {
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Grid3.Common.Command g3Command)
        {
            // This method is not an iterator, so the exception is thrown as soon as it is called,
            // unlike the empty-sequence conversions back in the other converters.
            throw new System.NotSupportedException();
        }
    }
}
