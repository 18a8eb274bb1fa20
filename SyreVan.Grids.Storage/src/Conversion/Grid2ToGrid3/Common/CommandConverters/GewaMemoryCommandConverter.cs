/*
 * Converts Grid 2 environment-control transmitter commands into a single Grid 3 GEWA memory
 * transmitter command. The Grid 2 id decides whether the command is a single press or a hold, and
 * whether a suffix is added to the code. Parameter 1 supplies the code, and a numeric parameter
 * supplies the hold duration in seconds. Unknown ids throw, and converting back throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using TransmitterCommandType = SyreVan.Grids.Storage.PlugIns.EnvironmentControl.TransmitterCommandType;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

public class GewaMemoryCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "ecu.press";
            yield return "ecu.custom";
            yield return "ecu.hold";
            yield return "ecu.glide";
            yield return "ecu.gewalinkpress";
            yield return "ecu.gewalinkhold";
            yield return "ecu.gewalinkglide";
        }
    }

    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield break;
        }
    }

    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        // One command object is created up front and then filled in by whichever case matches;
        // each case yields it exactly once.
        Command g3Command =
            Command.FromCommandID("EnvironmentControl.GewaMemoryTransmitter");

        switch (g2Command.Id)
        {
            // commands that send single press
            case "ecu.press":
            case "ecu.custom":

                // Plain press ids set SinglePress and copy parameter 1 unchanged as the code.
                // Without parameter 1, the command is still yielded with no code set.
                RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(g3Command.Parameters, TransmitterCommandType.SinglePress);
                if (g2Command.Parameters.ContainsKey(1))
                {
                    GewaMemoryTransmitterCommandDefinition.SetCode(g3Command.Parameters, g2Command.Parameters[1].Value);
                }

                yield return g3Command;
                break;

            // commands that send (first) hold
            case "ecu.glide":
            case "ecu.hold":

                RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(g3Command.Parameters, TransmitterCommandType.HoldDown);
                if (g2Command.Parameters.ContainsKey(1))
                {
                    GewaMemoryTransmitterCommandDefinition.SetCode(g3Command.Parameters, g2Command.Parameters[1].Value);
                }

                // For ecu.hold and ecu.glide, the duration comes from parameter 3, read as an
                // English-format number of seconds, so "1.5" gives a 1.5 second hold. A missing or
                // unparseable value leaves the duration unset.
                if (g2Command.Parameters.ContainsKey(3) &&
                    FileDataConverter.TryParseEnglishDouble(g2Command.Parameters[3].Value, out double value1))
                {
                    RepeatCommandDefinition<TransmitterCommandType>.SetHoldDuration(g3Command.Parameters, TimeSpan.FromSeconds(value1));
                }

                yield return g3Command;
                break;

            // commands that send single special press
            case "ecu.gewalinkpress":

                RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(g3Command.Parameters, TransmitterCommandType.SinglePress);
                if (g2Command.Parameters.ContainsKey(1))
                {
                    // The link press variant appends " 0A" to the code from parameter 1, so a code
                    // "12 34" becomes "12 34 0A".
                    GewaMemoryTransmitterCommandDefinition.SetCode(g3Command.Parameters, $"{g2Command.Parameters[1].Value} 0A");
                }

                yield return g3Command;
                break;

            // commands that send special hold
            case "ecu.gewalinkglide":
            case "ecu.gewalinkhold":

                RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(g3Command.Parameters, TransmitterCommandType.HoldDown);
                if (g2Command.Parameters.ContainsKey(1))
                {
                    // The link hold variants append " FF" to the code instead of " 0A".
                    GewaMemoryTransmitterCommandDefinition.SetCode(g3Command.Parameters, $"{g2Command.Parameters[1].Value} FF");
                }

                // Unlike the plain hold, the link variants read the duration from parameter 2,
                // again as seconds in English number format.
                if (g2Command.Parameters.ContainsKey(2) &&
                    FileDataConverter.TryParseEnglishDouble(g2Command.Parameters[2].Value, out double value2))
                {
                    RepeatCommandDefinition<TransmitterCommandType>.SetHoldDuration(g3Command.Parameters, TimeSpan.FromSeconds(value2));
                }

                yield return g3Command;
                break;

            // Any id outside the seven listed throws ArgumentOutOfRangeException. Because the
            // iterator body runs lazily, this happens only when the returned sequence is
            // enumerated.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        throw new NotSupportedException();
    }
}
