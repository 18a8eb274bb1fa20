/*
 * Defines the command that sets the zoom to click magnification for eye gaze input. It inherits
 * its behaviour from SetAccessSettingsCommandDefinitionBase and supplies its text, ID, category,
 * symbol and target setting.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class SetEyeGazeZoomMagnificationCommandDefinition : SetAccessSettingsCommandDefinitionBase
    {
        private static SetEyeGazeZoomMagnificationCommandDefinition _instance;

        /// <summary>
        /// A lazy singleton: it is created on first access, and the same object is returned
        /// afterwards.
        /// </summary>
        public static SetEyeGazeZoomMagnificationCommandDefinition Instance => _instance ?? (_instance = new SetEyeGazeZoomMagnificationCommandDefinition());

        public override string ID => "Settings.EyeGazeZoomMagnification";

        public override string DisplayName => TranslatedStrings.T("Set zoom to click magnification", "Settings");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => TranslatedStrings.T("Set the magnification for zoom to click with eye gaze input.", "Settings");

        /// <summary>
        /// EyeGazeZoomMagnification is the setting that the shared base class works on for this
        /// command.
        /// </summary>
        public override TemporarySetting TemporarySettingType => TemporarySetting.EyeGazeZoomMagnification;

        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        /// <summary>
        /// Yields zoom.wmf only, the same symbol as the zoom time command, so the two look alike in
        /// symbol lists.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "zoom.wmf";
        }

        private SetEyeGazeZoomMagnificationCommandDefinition()
        {
        }
    }
}
