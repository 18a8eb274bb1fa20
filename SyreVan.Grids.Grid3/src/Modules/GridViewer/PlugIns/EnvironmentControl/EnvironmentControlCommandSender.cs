/*
 * Sends environment control commands through a transmitter and reports failures as notifications.
 * TransmitCommand reads the address and port from the command's parameters and fills blank ones
 * from the first enabled transmitter of the requested type in the computer settings. It then
 * creates a transmitter through the service-provided factory and runs the command as a single
 * press or a hold. A missing transmitter or a false outcome is shown to the user as a
 * notification. GetTransmissionDuration separately works out how long a command keeps transmitting
 * from its repeat type.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Storage.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public static partial class EnvironmentControlCommandSender
    {
        #region Methods

        // <summary>
        //     Gets the duration of time it will take for the specified transmitter command to fully execute.
        // </summary>
        public static TimeSpan GetTransmissionDuration(Command command)
        {
            var commandType = RepeatCommandDefinition<TransmitterCommandType>.GetCommandType(command.Parameters);

            switch (commandType)
            {
                // A single send, or one that ignores duplicates, counts as taking no time.
                case TransmitterCommandType.Once:
                case TransmitterCommandType.IgnoreDuplicate:
                    return TimeSpan.Zero;
                case TransmitterCommandType.Repeat:
                    var repeatCount = RepeatCommandDefinition<TransmitterCommandType>.GetRepeatCount(command.Parameters);
                    // The duration is the gap times the count. For example, a 250 ms gap with a
                    // repeat count of 4 gives 250 × 4 = 1000 ms.
                    return
                        TimeSpan.FromMilliseconds(
                            RepeatCommandDefinition<TransmitterCommandType>.GetRepeatGap(command.Parameters).TotalMilliseconds*repeatCount);
                case TransmitterCommandType.Hold:
                    // A hold lasts exactly its configured hold duration.
                    return RepeatCommandDefinition<TransmitterCommandType>.GetHoldDuration(command.Parameters);
                default:
                    // Any other command type value is rejected with an exception.
                    throw new ArgumentOutOfRangeException();
            }
        }

        static void DisplayNotification(string message, UserLanguage language)
        {
            // Every notification uses the same library symbol and the environment control category
            // colour, shown in the given language.
            Framework.Services.Notification.Enqueue(message, new LibrarySymbol("[GRID3X]ecu.wmf"),
                CommandCategories.EnvironmentControl.DefaultColour, language, null);
        }

        // <summary>
        //     Where the command names no address, takes it from the first enabled transmitter of that type in the settings.
        // </summary>
        static void GetFirstConfiguredTransmitter(TransmitterType controllerType, ref string ipAddress, ref string port)
        {
            // The match needs both the requested transmitter type and IsEnabled. A null
            // Transmitters list gives null settings, which leaves both values as they were.
            var settings = GridApp.EnvironmentControlSettings.Transmitters?.FirstOrDefault(t => t.TransmitterType == controllerType && t.IsEnabled);
            // Only a blank value is replaced, so an address written in the command wins over the
            // settings. The address comes only from TCP settings and the port only from serial
            // settings.
            if (string.IsNullOrEmpty(ipAddress) && settings is SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl.TcpTransmitterSettingsBase tcp)
                ipAddress = tcp.IpAddress;
            if (string.IsNullOrEmpty(port) && settings is SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl.SerialTransmitterSettingsBase serial)
                port = serial.Port;
        }

        // <summary>
        //     Transmits the specified environment control command using the provided context.
        // </summary>  
        public static void TransmitCommand(TransmitterType controllerType, CommandExecutionContext context, UserLanguage language)
        {
            var enteredIP = TransmitterCommandDefinitionBase.GetIPAddress(context.Command.Parameters);
            var enteredPort = TransmitterCommandDefinitionBase.GetPort(context.Command.Parameters);

            // Blank values are filled here, before the factory sees them.
            GetFirstConfiguredTransmitter(controllerType, ref enteredIP, ref enteredPort);

            var factory = ServiceProvider.CreateService<ITransmitterFactory>();

            // The factory also gets the full transmitter settings list. The using block disposes
            // the transmitter on every path out, including the early return.
            using (var transmitter = factory.Create(controllerType, enteredIP, enteredPort, GridApp.EnvironmentControlSettings.Transmitters))
            {
                // A null transmitter is reported as a connection failure naming the translated
                // controller type, and nothing is sent.
                if (transmitter == null)
                {
                    DisplayNotification(string.Format(
                        StringTranslator.T("Could not connect to {0}", "Environment Control"),
                        EnumTranslator.GetTranslation(controllerType)), language);
                    return;
                }

                // Hold and Repeat are passed as the two command types. The first callback sends
                // one press, and the second holds the button for a supplied time.
                var executeRepeatCommandOutcome = IndicatorCommandHelper.ExecuteRepeatCommand(context,
                    TransmitterCommandType.Hold,
                    TransmitterCommandType.Repeat,
                    () => transmitter.SinglePress(context),
                    (holdTime) => transmitter.HoldDown(context, holdTime));

                if (!executeRepeatCommandOutcome)
                {
                    // A false outcome is reported with the transmitter's own MissingCodeMessage.
                    DisplayNotification(transmitter.MissingCodeMessage, language);
                }
            }
        }
        #endregion
    }
}
