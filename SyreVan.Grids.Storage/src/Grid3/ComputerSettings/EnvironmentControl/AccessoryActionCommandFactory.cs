/*
 * Builds the Command that an accessory action sends, choosing the command definition by
 * transmitter type. Seven types share one learnable definition whose parameters carry the
 * transmitter type, IP address and port. The other known types each get their own definition, with
 * no parameters set here. A null action definition or an unlisted transmitter type yields null.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public static class AccessoryActionCommandFactory
    {
        public static Command CreateAccessoryActionCommand(
            TransmitterType transmitterType,
            string ipAddress,
            string port,
            AccessoryDefinitionAction actionDefinition)
        {
            // The action definition is only checked for null and is not read further. Any non-null
            // definition therefore gives the same command for a given transmitter.
            if (actionDefinition == null)
            {
                return null;
            }

            switch (transmitterType)
            {
                case TransmitterType.Bj:
                    return new Command(BjTransmitterCommandDefinition.Instance);
                case TransmitterType.Gewa:
                case TransmitterType.IrTrans:
                case TransmitterType.ITachFlex:
                case TransmitterType.Uuirt:
                case TransmitterType.ServusIr:
                case TransmitterType.Nuvoton:
                case TransmitterType.Hbg:

                    // The transmitter type is stored in the parameters so one definition instance
                    // serves all seven types; for example, Gewa and Hbg commands differ only by
                    // that stored value.
                    var commandLearnable = new Command(LearnableTransmitterCommandDefinition.Instance);
                    LearnableTransmitterCommandDefinitionBase.SetTransmitter(commandLearnable.Parameters, transmitterType);
                    TransmitterCommandDefinitionBase.SetIPAddress(commandLearnable.Parameters, ipAddress);
                    TransmitterCommandDefinitionBase.SetPort(commandLearnable.Parameters, port);

                    return commandLearnable;

                case TransmitterType.EvoAssist:
                    {
                        return new Command(EvoAssistTransmitterCommandDefinition.Instance);
                    }
                case TransmitterType.EasyWave:
                    {
                        return new Command(EasyWaveTransmitterCommandDefinition.Instance);
                    }
                case TransmitterType.ZWave:
                    return new Command(ZWaveCommandDefinition.Instance);
                // Unlisted types return null. GetOrCreateAction stores that null as the action's
                // Command.
                default:
                    return null;
            }
        }
    }
}
