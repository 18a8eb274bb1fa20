/*
 * Converts Grid 2 key down, up and press commands, including their unicode forms, into a single
 * Grid 3 advanced keyboard command. Parameter 1 supplies the virtual key code, and the Grid 2 id
 * selects the key action. The unicode and plain forms map identically, and reverse conversion
 * yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

internal class KeyPressCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "type.keydown";
            yield return "type.keypress";
            yield return "type.keyup";
            yield return "type.unicodekeydown";
            yield return "type.unicodekeypress";
            yield return "type.unicodekeyup";
        }
    }

    /// <summary>
    /// The only Grid 3 id produced, whatever the key action.
    /// </summary>
    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield return "ComputerControl.AdvancedKeyboard";
        }
    }

    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        // A command with no parameters, or whose parameter 1 is not an integer, yields no Grid 3
        // command. Otherwise the parsed number, say 65, is stored as the virtual key.
        if (g2Command.Parameters.Any() &&
            int.TryParse(g2Command.Parameters[1].Value, out int keyCode))
        {
            Command g3Command = new Command(AdvancedKeyboardKeyCommandDefinition.Instance);
            AdvancedKeyboardKeyCommandDefinition.SetVirtualKey(g3Command.Parameters, keyCode);

            // Both type.unicodekeypress and type.keypress give KeyPress. An id outside the six
            // listed throws, but only when the sequence is enumerated.
            switch (g2Command.Id)
            {
                case "type.keydown":
                case "type.unicodekeydown":
                    AdvancedKeyboardKeyCommandDefinition.SetKeyAction(g3Command.Parameters, AdvancedKeyAction.KeyDown);
                    break;

                case "type.keyup":
                case "type.unicodekeyup":
                    AdvancedKeyboardKeyCommandDefinition.SetKeyAction(g3Command.Parameters, AdvancedKeyAction.KeyUp);
                    break;

                case "type.keypress":
                case "type.unicodekeypress":
                    AdvancedKeyboardKeyCommandDefinition.SetKeyAction(g3Command.Parameters, AdvancedKeyAction.KeyPress);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            yield return g3Command;
        }
    }

    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        yield break;
    }
}
