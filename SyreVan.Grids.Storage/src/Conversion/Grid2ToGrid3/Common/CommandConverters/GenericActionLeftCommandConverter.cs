/*
 * Converts the Grid2 "left" commands into the Grid3 web browser scroll-left command, but only when
 * the cell belongs to the Internet workspace. Reverse conversion produces nothing.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class GenericActionLeftCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "action.left";
                yield return "browser.left";
                yield return "media.left";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "WebBrowser.ScrollLeft";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            // The G2 id does not matter: "media.left" in the Internet workspace also yields
            // "WebBrowser.ScrollLeft". Every other workspace yields no command.
            if (context.CellContext.Workspace == Workspace.Internet)
            {
                yield return Command.FromCommandID("WebBrowser.ScrollLeft");
            }
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
