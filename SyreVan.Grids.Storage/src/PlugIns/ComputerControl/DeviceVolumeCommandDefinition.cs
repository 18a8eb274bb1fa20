/*
 * Defines the device volume command as a set-value option command, exposed through one shared
 * instance. Its description joins a translated lead-in with the option list text produced by the
 * base class. It lists five speaker symbols for cells to use. Execution is blocking
 * single-activation, and SortIndex 21 places it just before the mute command's 22 in the same
 * device category.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    using System.Collections.Generic;
    using Grid3.Common;
    using Services.Devices;
    using Translation;

    public class DeviceVolumeCommandDefinition : SetValueOptionCommandDefinition
    {
        private static DeviceVolumeCommandDefinition _instance;

        public static DeviceVolumeCommandDefinition Instance => _instance ?? (_instance = new DeviceVolumeCommandDefinition());

        public override string ID => "ComputerControl.DeviceVolume";

        public override string DisplayName => StringTranslator.T("Set device volume", "Speech");

        public override string DisplayShortDescription => StringTranslator.T("Set the device volume.", "Settings");

        /// <summary>
        /// The lead-in ends with a colon because the base's option description is appended directly
        /// after it with no separator.
        /// </summary>
        public override string DisplayDescription =>
            StringTranslator.T("Set the device volume in one of several ways:", "Settings") + GetOptionDisplayDescription();

        public override CommandCategory Category => CommandCategories.Grid3Device;

        public override int SortIndex => 21;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected override IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "speaker_3.wmf";
            yield return "speaker_2.wmf";
            yield return "speaker_1.wmf";
            yield return "speaker_plus.wmf";
            yield return "speaker_minus.wmf";
        }

        private DeviceVolumeCommandDefinition()
        {
        }
    }
}
