/*
 * Defines the sleep-screen command, which turns the display off and is not valid as a grid
 * command. Its long description is built from separately translated pieces: the short description,
 * a lead-in, then five bullet lines for the ways an enabled access method can wake the screen.
 * Whether cells using it are dimmed is decided by asking the sleep state service.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    using System.Collections.Generic;
    using Grids.Storage.Services;
    using Grid3.Common;
    using SyreVan.Services;
    using Translation;

    public class ScreenOffCommandDefinition : CommandDefinition
    {
        private static ScreenOffCommandDefinition _instance;

        public static ScreenOffCommandDefinition Instance => _instance ?? (_instance = new ScreenOffCommandDefinition());

        public override string ID => "Settings.ScreenOff";

        public override string DisplayName => StringTranslator.T("Sleep screen", "Settings");

        public override string DisplayShortDescription => StringTranslator.T("Turn the screen off.", "Settings");

        /// <summary>
        /// Each bullet starts with a carriage return and a bullet character kept outside the
        /// translated text, so translators see only the phrase itself.
        /// </summary>
        public override string DisplayDescription =>
            DisplayShortDescription + "  " + StringTranslator.T("Enabled access methods can turn the screen back on:", "Settings") +
            "\r• " + StringTranslator.T("Move the pointer", "Settings") +
            "\r• " + StringTranslator.T("Touch the screen", "Settings") +
            "\r• " + StringTranslator.T("Press a switch", "Settings") +
            "\r• " + StringTranslator.T("Gaze at the centre of the screen", "Settings") +
            "\r• " + StringTranslator.T("Say your wake up phrase", "Settings");

        public override sealed CommandCategory Category => CommandCategories.ComputerControlPower;

        public override bool IsValidGridCommand => false;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "screen_off.wmf";
            yield return "screen_off_1.wmf";
        }

        /// <summary>
        /// The service is looked up through the global container on every read, and the result is
        /// not cached here. The cell dims when the service reports that sleep screen is
        /// unsupported.
        /// </summary>
        public override bool DimAssignedCell => !ServiceContainer.GlobalInstance.GetService<ISleepStateService>().IsSleepScreenSupported;

        public override CommandRequirement Requirement => CommandRequirement.SleepState;

        private ScreenOffCommandDefinition() {}
    }
}
