/*
 * Converts the three Grid2 data-logging commands into one Grid3 "Settings.DataLoggingToggle"
 * command. The toggle action set on it distinguishes explicit on, explicit off and a plain toggle.
 * Reverse conversion produces nothing.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class DataLoggingCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "datalog.toggle";
                yield return "datalog.off";
                yield return "datalog.on";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Settings.DataLoggingToggle";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            var command = Command.FromCommandID("Settings.DataLoggingToggle");

            // "datalog.toggle" matches no case, so its command keeps whatever toggle action
            // FromCommandID gives it. Only the on and off ids set one here. Ids without a case do
            // not throw in this converter.
            switch (g2Command.Id)
            {
                case "datalog.off":
                    ToggleCommandDefinition.SetToggleActionType(command.Parameters, ToggleAction.Off);
                    break;
                case "datalog.on":
                    ToggleCommandDefinition.SetToggleActionType(command.Parameters, ToggleAction.On);
                    break;
            }

            // Exactly one command is yielded for each accepted id.
            yield return command;
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
