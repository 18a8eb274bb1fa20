/*
 * Turns the four Grid 2 browser paging commands into WebBrowser scroll commands in the matching
 * direction, each with a large movement size. For example, Grid 2 "action.pageup" is rewritten by
 * CommandIdFixer to "browser.pageup" and becomes WebBrowser.ScrollUp with Large movement. It
 * claims no Grid 3 ids, so nothing converts back.
 */
using System;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class BrowserPageCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "browser.pagedown";
                yield return "browser.pageleft";
                yield return "browser.pageright";
                yield return "browser.pageup";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get { yield break; }
        }

        protected override IEnumerable<Grid3.Common.Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            Command g3Command;

            // Every case sets the same Large size, so only the command id differs between them.
            switch (g2Command.Id)
            {
                case "browser.pagedown":
                    g3Command = Command.FromCommandID("WebBrowser.ScrollDown");
                    ScrollCommandDefinitionBase.SetMovementSize(g3Command.Parameters, ScrollMovementSize.Large);
                    break;

                case "browser.pageleft":
                    g3Command = Command.FromCommandID("WebBrowser.ScrollLeft");
                    ScrollCommandDefinitionBase.SetMovementSize(g3Command.Parameters, ScrollMovementSize.Large);
                    break;

                case "browser.pageright":
                    g3Command = Command.FromCommandID("WebBrowser.ScrollRight");
                    ScrollCommandDefinitionBase.SetMovementSize(g3Command.Parameters, ScrollMovementSize.Large);
                    break;

                case "browser.pageup":
                    g3Command = Command.FromCommandID("WebBrowser.ScrollUp");
                    ScrollCommandDefinitionBase.SetMovementSize(g3Command.Parameters, ScrollMovementSize.Large);
                    break;

				// This method is an iterator, so an unknown id throws only when the result is
				// first enumerated, not when OnConvert is called. Through the helper, only the
				// four registered ids arrive.
				default:
					throw new ArgumentOutOfRangeException(nameof(g2Command), "Invalid CommandID: " + g2Command.Id);
            }

            yield return g3Command;
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break; // This is a bidirectional converter. Converting them both ways is too error prone, so we just don't do it.
        }
    }
}
