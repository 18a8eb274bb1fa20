/*
 * Converts the Grid 2 mouse scan and radar commands into an ordered series of Grid 3 commands that
 * set up a direction and then start the mouse gliding. A scan sets a fixed angle taken from a
 * direction code in parameter 1. A radar may first centre the pointer, then sets a rotation
 * direction and, optionally, a starting angle before the rotation command. Every path ends with a
 * GlideMouse command, so the set-up commands always come before it in the yielded order.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid2.Common;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    internal partial class MouseGlideCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "mouse.scan";
                yield return "mouse.radar";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "ComputerControl.StartRotationWithDirection";
                yield return "ComputerControl.SetMouseAngle";
                yield return "ComputerControl.GlideMouse";
            }
        }
    }

    internal partial class MouseGlideCommandConverter
    {
        protected override IEnumerable<Grid3.Common.Command> OnConvert(Command g2Command, CommandConversionContext context)
        {
            if (g2Command.Id == "mouse.scan")
            {
                // angle stays 0 when there are no parameters, when parameter 1 is not an integer,
                // or when the code is outside 1 to 4.
                int angle = 0;
                int direction;
                if (g2Command.Parameters.Any() && int.TryParse(g2Command.Parameters[1].Value, out direction))
                {
                    // Direction codes map to angles as follows: 1 gives 180, 2 gives 0, 3 gives 90
                    // and 4 gives 270. For example, parameter "3" yields SetMouseAngle with 90.
                    switch (direction)
                    {
                        case 1:
                            angle = 180;
                            break;
                        case 2:
                            angle = 0;
                            break;
                        case 3:
                            angle = 90;
                            break;
                        case 4:
                            angle = 270;
                            break;
                    }
                }

                Grid3.Common.Command setAngleCommand = Grid3.Common.Command.FromCommandID("ComputerControl.SetMouseAngle");

                PlugIns.ComputerControl.SetMouseAngleCommandDefinition.SetAngle(setAngleCommand.Parameters, angle);

                yield return setAngleCommand;
            }
            else
            {
                Grid3.Common.Command changeAngleCommand = Grid3.Common.Command.FromCommandID("ComputerControl.StartRotationWithDirection");

                // Radar parameters are read only when exactly three are present. Otherwise the
                // rotation command is yielded with no direction or angle set.
                if (g2Command.Parameters.Count == 3)
                {
                    int g2command;

                    // A parameter 1 of 1 adds a command that centres the pointer horizontally and
                    // vertically before anything else is yielded.
                    if (int.TryParse(g2Command.Parameters[1].Value, out g2command) && g2command == 1)
                    {
                        Grid3.Common.Command alignCommand = Grid3.Common.Command.FromCommandID("ComputerControl.AlignMouse");

                        PlugIns.ComputerControl.AlignmentCommandDefinition.SetHorizontalAlignment(alignCommand.Parameters, Storage.Common.HorizontalAlignment.Centre);
                        PlugIns.ComputerControl.AlignmentCommandDefinition.SetVerticalAlignment(alignCommand.Parameters, Storage.Common.VerticalAlignment.Centre);

                        yield return alignCommand;
                    }

                    if (int.TryParse(g2Command.Parameters[2].Value, out g2command))
                    {
                        // A parameter 2 of 1 means clockwise, and any other integer means
                        // anticlockwise.
                        PlugIns.ComputerControl.CommandDefinitions.Mouse.StartRotationWithDirectionCommandDefinition.SetDirection(changeAngleCommand.Parameters, g2command == 1 ? Storage.Common.RotationalDirection.Clockwise : Storage.Common.RotationalDirection.AntiClockwise);
                    }

                    // Parameter 3 is used unchanged as the angle, so "45" gives SetMouseAngle 45,
                    // which is yielded before the rotation command.
                    if (int.TryParse(g2Command.Parameters[3].Value, out g2command))
                    {
                        Grid3.Common.Command setAngleCommand = Grid3.Common.Command.FromCommandID("ComputerControl.SetMouseAngle");

                        PlugIns.ComputerControl.SetMouseAngleCommandDefinition.SetAngle(setAngleCommand.Parameters, g2command);

                        yield return setAngleCommand;
                    }
                }

                // When a radar's three parameters are valid and parameter 1 is 1, the order is
                // AlignMouse, SetMouseAngle, StartRotationWithDirection, then GlideMouse.
                yield return changeAngleCommand;
            }

            yield return Grid3.Common.Command.FromCommandID("ComputerControl.GlideMouse");
        }
    }

    internal partial class MouseGlideCommandConverter
    {
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Grid3.Common.Command g3Command)
        {
            yield break;
        }
    }
}
