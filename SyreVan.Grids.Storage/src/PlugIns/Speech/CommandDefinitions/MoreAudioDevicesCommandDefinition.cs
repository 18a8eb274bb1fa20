/*
 * Page command definition for the audio-device auto-content cells, giving an ID, a category and a
 * translated item name for the base class to use.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech.CommandDefinitions
{
    public class MoreAudioDevicesCommandDefinition : AutoContentPageCommandDefinition
    {
        private static MoreAudioDevicesCommandDefinition _instance;
        /// <summary>
        /// Created on first read of Instance and reused after that; the private constructor stops
        /// other instances.
        /// </summary>
        public static MoreAudioDevicesCommandDefinition Instance => _instance ?? (_instance = new MoreAudioDevicesCommandDefinition());

        public override string ID => "Speech.MoreAudioDevices";

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        protected override string AutoContentName => StringTranslator.T("audio devices", "Auto Content");

        /// <summary>
        /// SortIndex 5 sits just after the audio-device cell's sort order of 4.
        /// </summary>
        public override int SortIndex => 5;

        private MoreAudioDevicesCommandDefinition()
        {
        }
    }
}
