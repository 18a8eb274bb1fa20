/*
 * Converts the Grid 2 Windows dwell shorter and longer commands into Grid 3 settings commands.
 * Each Grid 2 command fans out into two commands, one for pointer control and one for eye gaze
 * control, so both dwell settings change together. No reverse conversion is done.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class WindowsDwellCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "windowsdwell.shorter";
                yield return "windowsdwell.longer";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Settings.PointerComputerControlDwellShorter";
                yield return "Settings.PointerComputerControlDwellLonger";
                yield return "Settings.EyeGazeComputerControlDwellShorter";
                yield return "Settings.EyeGazeComputerControlDwellLonger";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            // Each case yields the pointer command first, then the eye gaze command.
            switch (g2Command.Id)
            {
                case "windowsdwell.longer":
                    yield return Command.FromCommandID("Settings.PointerComputerControlDwellLonger");
                    yield return Command.FromCommandID("Settings.EyeGazeComputerControlDwellLonger");
                    break;

                case "windowsdwell.shorter":
                    yield return Command.FromCommandID("Settings.PointerComputerControlDwellShorter");
                    yield return Command.FromCommandID("Settings.EyeGazeComputerControlDwellShorter");
                    break;

                default:
                    // Because this method is an iterator, the exception is raised when the result
                    // is enumerated, not when OnConvert is called.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Grid 3 dwell commands produce no Grid 2 commands.
        /// </summary>
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
