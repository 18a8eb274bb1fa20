/*
 * Describes an obsolete, auto-repeatable command whose text says it lowers the zoom to click
 * magnification for eye gaze input. All its properties are constants or translated strings,
 * exposed through one lazily created Instance.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    /// <summary>
    /// Because it is marked obsolete without the error flag, references still compile, with a
    /// warning naming SetEyeGazeZoomMagnificationCommandDefinition.
    /// </summary>
    [Obsolete("Replaced by SetEyeGazeZoomMagnificationCommandDefinition")]
    public class DecreaseEyeGazeZoomMagnificationCommandDefinition : CommandDefinition
    {
        private static DecreaseEyeGazeZoomMagnificationCommandDefinition _instance;
        public override bool IsDisplayedInBrowser => false;
        /// <summary>
        /// The private constructor makes this property the only way to get an object from outside
        /// the class. The first call creates it and later calls reuse it.
        /// </summary>
        public static DecreaseEyeGazeZoomMagnificationCommandDefinition Instance => _instance ?? (_instance = new DecreaseEyeGazeZoomMagnificationCommandDefinition());

        public override string ID => "Settings.EyeGazeZoomMagnificationDecrease";

        public override string DisplayName => TranslatedStrings.T("Zoom to click magnification -", "Settings");

        /// <summary>
        /// Both descriptions resolve to one translation call, made again each time either property
        /// is read.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => TranslatedStrings.T("Decrease the magnification for zoom to click with eye gaze input.", "Settings");
        public override bool IsValidAutoRepeatCommand => true;
        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }

        /// <summary>
        /// Yields subtract.wmf first and zoom_out.wmf second. The language parameter is ignored.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "subtract.wmf";
            yield return "zoom_out.wmf";
        }

        private DecreaseEyeGazeZoomMagnificationCommandDefinition()
        {
        }
    }
}
