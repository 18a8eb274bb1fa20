/*
 * Converts the Grid 2 window-size command into a Grid 3 command that makes the computer control
 * window larger or smaller, based on the sign of parameter 2. Reverse conversion yields nothing.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

public class GridSizeCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "grid.windowsize";
        }
    }

    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield return "ComputerControl.ComputerControlWindowSmaller";
            yield return "ComputerControl.ComputerControlWindowLarger";
        }
    }

    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        // Parameter 2 must parse as an integer. A value of 5 gives ComputerControlWindowLarger,
        // while 0 or -5 give ComputerControlWindowSmaller, and non-integer text such as "1.5"
        // yields no command.
        if (int.TryParse(g2Command.Parameters[2].Value, out int value))
        {
            if (value > 0)
            {
                yield return Command.FromCommandID("ComputerControl.ComputerControlWindowLarger");
            }
            else
            {
                yield return Command.FromCommandID("ComputerControl.ComputerControlWindowSmaller");
            }
        }
    }

    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        yield break;
    }
}
