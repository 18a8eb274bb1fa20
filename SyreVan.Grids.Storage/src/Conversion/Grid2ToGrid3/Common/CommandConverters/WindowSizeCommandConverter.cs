/*
 * Converts the Grid 2 "osk.windowsize" command into Grid 3 window commands. Parameters 1 and 2
 * hold width and height, and parameter 3 selects the mode. In window-relative mode, width and
 * height become separate width and height commands; any other mode produces one combined window
 * size command. If parameter 3 is not an integer, nothing is produced. No reverse conversion
 * exists.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class WindowSizeCommandConverter : CommandConverter
    {
        /// <summary>
        /// Values of parameter 3; only RelativeToWindow is tested, so RelativeToScreen and any
        /// other integer take the combined path.
        /// </summary>
        private const int RelativeToWindow = 1;
        private const int RelativeToScreen = 2;

        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "osk.windowsize";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "ComputerControl.WindowWidth";
                yield return "ComputerControl.WindowHeight";
                yield return "ComputerControl.WindowSize";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            int relativeTo;
            if (int.TryParse(g2Command.Parameters[3].Value, out relativeTo))
            {
                // Zero or unparsable values are skipped here, so width 50 and height 0 yield only
                // a width command, and 0 and 0 yield none.
                if (relativeTo == RelativeToWindow)
                {
                    int width;
                    if (int.TryParse(g2Command.Parameters[1].Value, out width) && width != 0)
                    {
                        var g3Command = Command.FromCommandID(ChangeWindowWidthDefinition.Instance.ID);
                        ChangeWindowWidthDefinition.SetWidth(g3Command.Parameters, width);
                        yield return g3Command;
                    }

                    int height;
                    if (int.TryParse(g2Command.Parameters[2].Value, out height) && height != 0)
                    {
                        var g3Command = Command.FromCommandID(ChangeWindowHeightDefinition.Instance.ID);
                        ChangeWindowHeightDefinition.SetHeight(g3Command.Parameters, height);
                        yield return g3Command;
                    }
                }
                else
                {
                    // Exactly one command is yielded on this path; an unparsable width or height
                    // is left unset, but zero is kept.
                    var g3Command = Command.FromCommandID(WindowSizeToCommandDefinition.Instance.ID);

                    int width;
                    if (int.TryParse(g2Command.Parameters[1].Value, out width))
                    {
                        WindowSizeToCommandDefinition.SetWidth(g3Command.Parameters, width);
                    }

                    int height;
                    if (int.TryParse(g2Command.Parameters[2].Value, out height))
                    {
                        WindowSizeToCommandDefinition.SetHeight(g3Command.Parameters, height);
                    }

                    yield return g3Command;
                }
            }
        }

        /// <summary>
        /// Grid 3 window commands produce no Grid 2 commands.
        /// </summary>
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
