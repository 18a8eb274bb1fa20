/*
 * Converts a Grid 2 mouse move into one Grid 3 move command. Parameter 3 gives the relative mode
 * that picks the command, and parameters 1 and 2 give the x and y values. Keys 1 to 3 must all be
 * present in the parameter dictionary. An unparsable or unknown mode yields nothing, and
 * converting back yields nothing.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.ComputerControl;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public partial class MouseMoveCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds { get { yield return "mouse.move"; } }
        public override IEnumerable<string> G3CommandIds { get {

                yield return "ComputerControl.MoveMouseBy";
                yield return "ComputerControl.MoveMouseTo";
            }
        }
    }

    public partial class MouseMoveCommandConverter
    {
       
        /// <summary>
        /// Grid 2 relative-mode codes, read from parameter 3.
        /// </summary>
        private const int RelativeToWindow = 1;
        private const int RelativeToScreen = 2;
        private const int RelativeToPointer = 3;

        protected override IEnumerable<Grid3.Common.Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
        int relativeMode;
      if (int.TryParse(g2Command.Parameters[3].Value, out relativeMode))
      {
          Command command = null;

          // Mode 2 moves to a screen point, mode 1 moves relative to the focused window, and mode
          // 3 moves by an offset from the pointer. Any other value leaves command null, so nothing
          // is yielded.
          switch (relativeMode)
          {
              case RelativeToScreen:
                command = Command.FromCommandID(PlugIns.ComputerControl.MoveMouseToCommandDefinition.Instance.ID);
                break;
              case RelativeToWindow:
                command = Command.FromCommandID(PlugIns.ComputerControl.MoveMouseRelativeToFocusedCommandDefinition.Instance.ID);
                break;
              case RelativeToPointer:
                command = Command.FromCommandID(PlugIns.ComputerControl.MoveMouseByCommandDefinition.Instance.ID);
                break;
          }

          if (command != null)
          {
              int x;
              if (int.TryParse(g2Command.Parameters[1].Value, out x))
              {
                    // A zero or unparsable coordinate is not written, so the parameter stays as
                    // the command was created. For example, x "0" and y "15" set only Y, to 15.
                    if (x != 0)
                  PlugIns.ComputerControl.ScreenCoordinateCommandDefinitionBase.SetX(command.Parameters, x);
              }


              int y;
              if (int.TryParse(g2Command.Parameters[2].Value, out y))
              {
                  if (y != 0)
                      PlugIns.ComputerControl.ScreenCoordinateCommandDefinitionBase.SetY(command.Parameters, y);
              }

              yield return command;
          }

      }
     }
    }

    
    public partial class MouseMoveCommandConverter
    {
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Grid3.Common.Command g3Command)
        {
            yield break;
        }
    }
}
