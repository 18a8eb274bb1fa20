/*
 * Defines the mute command as a toggle command with translated on and off option texts and an
 * indicator description. It shares the device category with the volume command and sorts just
 * after it, at 22 against 21. The single instance is created on first use, and the command
 * executes as blocking single-activation.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    using System.Collections.Generic;
    using Grids.Storage.Grid3.Common;
    using Translation;

    public class MuteDeviceVolumeCommandDefinition : ToggleCommandDefinition
    {
        private static MuteDeviceVolumeCommandDefinition _instance;

        public static MuteDeviceVolumeCommandDefinition Instance => _instance ?? (_instance = new MuteDeviceVolumeCommandDefinition());

        public override string ID => "ComputerControl.DeviceMute";

        public override string DisplayName => StringTranslator.T("Mute", "Speech");

        /// <summary>
        /// The short description simply reuses the full one.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Mute the device.", "Speech");
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when muted.", "Speech");

        public override string OnOptionText => StringTranslator.T("Mute on", "Speech");

        public override string OffOptionText => StringTranslator.T("Mute off", "Speech");

        public override CommandCategory Category => CommandCategories.Grid3Device;

        /// <summary>
        /// Because 22 follows the volume command's 21, the two commands list together with mute
        /// second.
        /// </summary>
        public override int SortIndex => 22;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "speaker_mute.wmf";
        }

        private MuteDeviceVolumeCommandDefinition() {}
    }
}
