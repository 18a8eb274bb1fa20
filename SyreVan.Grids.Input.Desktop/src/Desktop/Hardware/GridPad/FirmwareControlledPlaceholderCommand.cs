using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    /// <summary>
    /// The command of an accessible button whose presses the device's firmware handles itself (the volume
    /// keys): the button is a target like the others, and activating it does nothing more.
    /// </summary>
    public class FirmwareControlledPlaceholderCommand : CommandDefinition
    {
        private static FirmwareControlledPlaceholderCommand _instance;

        private FirmwareControlledPlaceholderCommand()
        {
        }

        public static FirmwareControlledPlaceholderCommand Instance => _instance ?? (_instance = new FirmwareControlledPlaceholderCommand());

        public override string ID => "GridPad.FirmwareControlled";
        public override CommandCategory Category => CommandCategories.Grid3Device;
        public override string DisplayName => StringTranslator.T("Controlled by the device", "Settings");
        public override string DisplayShortDescription => DisplayDescription;
        public override string DisplayDescription => StringTranslator.T("The device itself handles this button.", "Settings");

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            return Enumerable.Empty<string>();
        }
    }
}
