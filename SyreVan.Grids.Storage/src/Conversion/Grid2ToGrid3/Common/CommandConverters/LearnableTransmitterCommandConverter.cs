/*
 * Maps five Grid 2 environment-control transmitter commands onto the one Grid 3
 * learnable-transmitter command. OnConvert picks a transmitter type and whether the result is a
 * single press or a hold, then hands off to one of two builders. Each builder creates a new
 * command by ID, sets the transmitter and command type, and copies the learned code from Grid 2
 * parameter 1 when it is present. The hold builder also reads parameter 2 as a duration in
 * seconds. Converting back yields an empty sequence.
 */
using System.Collections.Generic;
using System;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public partial class LearnableTransmitterCommandConverter : CommandConverter
    {
        /// <summary>
        /// Every ID listed here must have a case in OnConvert, or the default branch throws for it.
        /// </summary>
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "ecu.gewa.press";
                yield return "ecu.gewa.glide";
                yield return "ecu.irtrans";
                yield return "ecu.uuirt";
                yield return "ecu.uuirthold";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "EnvironmentControl.LearnableTransmitter";
            }
        }

        /// <summary>
        /// This is an iterator, so the switch, and any exception from the default branch, runs only
        /// when the caller enumerates the result, not when OnConvert is called.
        /// </summary>
        protected override IEnumerable<Grid3.Common.Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            switch (g2Command.Id)
            {
                case "ecu.gewa.press":
                    yield return CreateSinglePress(TransmitterType.Gewa, g2Command.Parameters, 1);
                    break;
                case "ecu.gewa.glide":
                    yield return CreateHoldDown(TransmitterType.Gewa, g2Command.Parameters, 1, 2);
                    break;
                case "ecu.irtrans":
                    yield return CreateSinglePress(TransmitterType.IrTrans, g2Command.Parameters, 1);
                    break;
                // The plain and hold variants of this transmitter both become a single press, so
                // the hold ID gets no HoldDown type and no duration.
                case "ecu.uuirt":
                case "ecu.uuirthold":
                    yield return CreateSinglePress(TransmitterType.Uuirt, g2Command.Parameters, 1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// codeKey is the Grid 2 parameter index that holds the learned code. If that key is
        /// missing, the command is still returned with its transmitter and type set but with no
        /// code.
        /// </summary>
        private static Grid3.Common.Command CreateSinglePress(TransmitterType transmitterType, Dictionary<int, Grid2.Common.CommandParameter> g2Parameters, int codeKey)
        {
            Grid3.Common.Command command = Grid3.Common.Command.FromCommandID("EnvironmentControl.LearnableTransmitter");

            LearnableTransmitterCommandDefinitionBase.SetTransmitter(command.Parameters, transmitterType);

            RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(command.Parameters, TransmitterCommandType.SinglePress);

            if (g2Parameters.ContainsKey(codeKey))
            {
                LearnableTransmitterCommandDefinitionBase.SetCode(command.Parameters, g2Parameters[codeKey].Value);
            }

            return command;
        }

        private static Grid3.Common.Command CreateHoldDown(TransmitterType transmitterType, Dictionary<int, Grid2.Common.CommandParameter> g2Parameters, int codeKey, int durationKey)
        {
            Grid3.Common.Command command = Grid3.Common.Command.FromCommandID("EnvironmentControl.LearnableTransmitter");

            LearnableTransmitterCommandDefinitionBase.SetTransmitter(command.Parameters, transmitterType);

            RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(command.Parameters, TransmitterCommandType.HoldDown);

            if (g2Parameters.ContainsKey(codeKey))
            {
                LearnableTransmitterCommandDefinitionBase.SetCode(command.Parameters, g2Parameters[codeKey].Value);
            }

            // The duration is set only when parameter durationKey exists and parses as an
            // English-format double. For example, "1.5" gives a 1.5 second hold, while a missing
            // or unparsable value means this method sets no hold duration.
            if (g2Parameters.ContainsKey(durationKey) && FileDataConverter.TryParseEnglishDouble(g2Parameters[durationKey].Value, out double durationSeconds))
            {
                RepeatCommandDefinition<TransmitterCommandType>.SetHoldDuration(command.Parameters, TimeSpan.FromSeconds(durationSeconds));
            }

            return command;
        }
    }

    public partial class LearnableTransmitterCommandConverter
    {
        /// <summary>
        /// Converting a Grid 3 command back to Grid 2 returns an empty sequence instead of
        /// throwing.
        /// </summary>
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Grid3.Common.Command g3Command)
        {
            yield break;
        }
    }
}
