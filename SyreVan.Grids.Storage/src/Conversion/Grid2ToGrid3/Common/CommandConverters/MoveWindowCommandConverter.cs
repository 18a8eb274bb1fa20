/*
 * Converts a Grid 2 window move into a Grid 3 move-window command. The mode in parameter 3 chooses
 * between an absolute and a relative move, and x and y are copied from parameters 1 and 2. Keys 1
 * to 3 must be present, and only an unparsable mode yields nothing.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public partial class MoveWindowCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds { get { yield return "osk.windowmove"; } }
        public override IEnumerable<string> G3CommandIds { get {
                yield return "ComputerControl.MoveWindowTo";
                yield return "ComputerControl.MoveWindowBy";
            }
        }
    }

    public partial class MoveWindowCommandConverter
    {
        private const int RelativeToWindow = 1;
        private const int RelativeToScreen = 2;

        protected override IEnumerable<Grid3.Common.Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            int relativeMode;
            if (int.TryParse(g2Command.Parameters[3].Value, out relativeMode))
            {
                // Mode 2 moves the window to a screen position. Every other integer, including 1
                // and unknown codes, moves it by an offset.
                Grid3.Common.Command command = Grid3.Common.Command.FromCommandID(relativeMode == RelativeToScreen ? PlugIns.ComputerControl.MoveWindowToCommandDefinition.Instance.ID : PlugIns.ComputerControl.MoveWindowByCommandDefinition.Instance.ID);

                int x;
                // Unlike in the mouse move converter, zero coordinates are written here; only an
                // unparsable value is skipped.
                if (int.TryParse(g2Command.Parameters[1].Value, out x)) {
                    PlugIns.ComputerControl.ScreenCoordinateCommandDefinitionBase.SetX(command.Parameters, x); }


                int y;
                if (int.TryParse(g2Command.Parameters[2].Value, out y))
                {
                    PlugIns.ComputerControl.ScreenCoordinateCommandDefinitionBase.SetY(command.Parameters, y);
                }
               
                yield return command;
            }
        }
    }

    
    public partial class MoveWindowCommandConverter
    {
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Grid3.Common.Command g3Command)
        {
            yield break;
        }
    }
}
