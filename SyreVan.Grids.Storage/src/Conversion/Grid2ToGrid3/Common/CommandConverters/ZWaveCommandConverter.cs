/*
 * Converts the five Grid 2 Z-Wave commands into one Grid 3 EnvironmentControl.ZWave command whose
 * parameters carry the command type and, for device commands, the device ID and optional level.
 * Parameter 1 holds the device ID and parameter 2 the level. All on and all off set no device. No
 * reverse conversion is done.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class ZWaveCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "ecu.zwave.allon";
                yield return "ecu.zwave.alloff";
                yield return "ecu.zwave.deviceon";
                yield return "ecu.zwave.deviceoff";
                yield return "ecu.zwave.devicelevel";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "EnvironmentControl.ZWave";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            var g3Command = Command.FromCommandID("EnvironmentControl.ZWave");

            // Parsed before the switch, so every command needs a valid parameter 1 when one is
            // present: text outside 0 to 255 overflows and non-numeric text fails, even for all on
            // or all off. A missing parameter gives device 0. The iterator defers these errors
            // until enumeration.
            var deviceId = g2Command.Parameters.ContainsKey(1) ? System.Convert.ToByte(g2Command.Parameters[1].Value) : (byte)0;
            switch (g2Command.Id)
            {
                // All-devices commands carry only the on or off type; the parsed device ID is
                // unused.
                case "ecu.zwave.allon":
                    ZWaveCommandDefinition.SetZWaveCommand(g3Command.Parameters, ZWaveCommandType.On);
                    break;

                case "ecu.zwave.alloff":
                    ZWaveCommandDefinition.SetZWaveCommand(g3Command.Parameters, ZWaveCommandType.Off);
                    break;

                case "ecu.zwave.deviceon":
                    ZWaveCommandDefinition.SetZWaveCommand(g3Command.Parameters, ZWaveCommandType.On);
                    ZWaveCommandDefinition.SetDeviceId(g3Command.Parameters, deviceId);
                    break;

                case "ecu.zwave.deviceoff":
                    ZWaveCommandDefinition.SetZWaveCommand(g3Command.Parameters, ZWaveCommandType.Off);
                    ZWaveCommandDefinition.SetDeviceId(g3Command.Parameters, deviceId);
                    break;

                case "ecu.zwave.devicelevel":
                    ZWaveCommandDefinition.SetZWaveCommand(g3Command.Parameters, ZWaveCommandType.DeviceLevel);
                    ZWaveCommandDefinition.SetDeviceId(g3Command.Parameters, deviceId);
                    // The level is passed on as its raw string without parsing; without parameter
                    // 2 no level is set.
                    if (g2Command.Parameters.ContainsKey(2))
                    {
                        ZWaveCommandDefinition.SetLevel(g3Command.Parameters, g2Command.Parameters[2].Value);
                    }
                    break;

                default:
                    // As with any iterator, this is thrown only once the result is enumerated.
                    throw new ArgumentOutOfRangeException("g2CommandId");
            }

            yield return g3Command;
        }

        /// <summary>
        /// Grid 3 Z-Wave commands produce no Grid 2 commands.
        /// </summary>
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
