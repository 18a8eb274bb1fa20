/*
 * Base for commands tied to a configured transmitter. It extends the transmit parameter chain with
 * an IP address and a port, both strings defaulting to empty, ahead of any
 * TransmitterParameterDefinitions a subclass adds, so the full order is queue image, cancellable,
 * IP address, port, then subclass parameters. Subclasses name their TransmitterType, which picks
 * the command types they support and so feeds the SinglePress fallback in GetExecutionType, and
 * decide when a command counts as configured. Its category is the custom environment control
 * category and its default queue symbol is its first symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.PlugIns.Framework.UI;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
    public abstract class TransmitterCommandDefinitionBase : TransmitCommandDefinitionBase
    {
        private const string IPAddressParameterKey = "ipaddress";
        private const string PortParameterKey = "port";

        /// <summary>
        /// Subclasses judge from the command's parameters whether it has the settings it needs;
        /// ZWaveCommandDefinition, for example, requires a device ID other than 0.
        /// </summary>
        public abstract bool IsConfigured(Command command);

        /// <summary>
        /// The value returned here selects the branch in GetSupportedCommandTypes.
        /// </summary>
        public abstract TransmitterType GetTransmitterType(ParameterDictionary parameters);

        /// <summary>
        ///     This is not yet implemented.  When implemented, it will determine whether the <see cref="CellEditor"/> context menu will display the <c>Teach new action</c> command.
        /// </summary>
        public virtual bool CanLearn
        {
            get { return false; }
        }

        /// <summary>
        ///     This is not yet implemented.  When implemented, this will allow the command to change transmitter types.
        /// </summary>
        public virtual void SetTransmitterType(ParameterDictionary parameters, TransmitterType value)
        {
        }

        public override IEnumerable<TransmitterCommandType> GetSupportedCommandTypes(ParameterDictionary parameters)
        {
            // An iterator, so nothing runs until the result is enumerated; the
            // ArgumentOutOfRangeException for an unlisted transmitter type surfaces then, for
            // example inside the Contains call in GetExecutionType, not when this method is
            // called.
            switch (GetTransmitterType(parameters))
            {
                case TransmitterType.Gewa:
                case TransmitterType.GewaLink:
                case TransmitterType.Bj:
                case TransmitterType.ServusIr:
                case TransmitterType.Nuvoton:
                case TransmitterType.Hbg:
                    yield return TransmitterCommandType.SinglePress;
                    yield return TransmitterCommandType.HoldDown;
                    yield return TransmitterCommandType.RepeatedPress;
                    break;

                case TransmitterType.EasyWave:
                    yield return TransmitterCommandType.SinglePress;
                    yield return TransmitterCommandType.HoldDown;
                    break;

                // EvoAssist and ZWave allow only SinglePress, so a HoldDown or RepeatedPress
                // command with either falls back to SinglePress in GetExecutionType.
                case TransmitterType.EvoAssist:
                case TransmitterType.ZWave:
                    yield return TransmitterCommandType.SinglePress;
                    break;

                case TransmitterType.IrTrans:
                case TransmitterType.ITachFlex:
                case TransmitterType.Uuirt:
                    yield return TransmitterCommandType.SinglePress;
                    yield return TransmitterCommandType.HoldDown;
                    yield return TransmitterCommandType.RepeatedPress;
                    break;

                case TransmitterType.None:
                    // None yields an empty list, so every command type except AddToQueue falls
                    // back to SinglePress.
                    yield break;

                default:
                    throw new ArgumentOutOfRangeException("transmitterType");
            }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.CustomEnvironmentControl; }
        }

        public override ISymbol GetDefaultQueueSymbol(ParameterDictionary parameters)
        {
            // Passes null as the language to GetSymbols; FirstOrDefault gives null when no symbol
            // comes back.
            return GetSymbols(null).FirstOrDefault();
        }

        public static string GetIPAddress(ParameterDictionary parameters)
        {
            return (string)parameters[IPAddressParameterKey].Value;
        }

        public static void SetIPAddress(ParameterDictionary parameters, string value)
        {
            parameters[IPAddressParameterKey].Value = value;
        }

        public static string GetPort(ParameterDictionary parameters)
        {
            // The port is kept as a string, not a number, so no range check happens here.
            return (string)parameters[PortParameterKey].Value;
        }

        public static void SetPort(ParameterDictionary parameters, string value)
        {
            parameters[PortParameterKey].Value = value;
        }

        protected sealed override IEnumerable<ParameterDefinition> TransmitParameterDefinitions
        {
            get
            {
                yield return new StringParameterDefinition(IPAddressParameterKey, string.Empty);
                yield return new StringParameterDefinition(PortParameterKey, string.Empty);
                // Subclass parameters, such as the Z-Wave command, device ID, value ID and level
                // of ZWaveCommandDefinition, come last.
                foreach (ParameterDefinition parameterDefinition in TransmitterParameterDefinitions)
                    yield return parameterDefinition;
            }
        }

        protected virtual IEnumerable<ParameterDefinition> TransmitterParameterDefinitions
        {
            get { return Enumerable.Empty<ParameterDefinition>(); }
        }
    }
}
