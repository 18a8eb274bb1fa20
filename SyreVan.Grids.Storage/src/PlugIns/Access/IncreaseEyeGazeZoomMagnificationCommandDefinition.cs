/*
 * Describes an obsolete, auto-repeatable command whose text says it raises the zoom to click
 * magnification for eye gaze input. It mirrors the decrease magnification command, with add and
 * zoom_in symbols, and has a single lazily created instance.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    /// <summary>
    /// References compile with only a warning that names
    /// SetEyeGazeZoomMagnificationCommandDefinition.
    /// </summary>
    [Obsolete("Replaced by SetEyeGazeZoomMagnificationCommandDefinition")]
    public class IncreaseEyeGazeZoomMagnificationCommandDefinition : CommandDefinition
    {
        private static IncreaseEyeGazeZoomMagnificationCommandDefinition _instance;

        public override bool IsDisplayedInBrowser => false;
        /// <summary>
        /// With a private constructor, this is the only way to get an object from outside the
        /// class. The first call creates it and later calls reuse it.
        /// </summary>
        public static IncreaseEyeGazeZoomMagnificationCommandDefinition Instance => _instance ?? (_instance = new IncreaseEyeGazeZoomMagnificationCommandDefinition());

        public override string ID => "Settings.EyeGazeZoomMagnificationIncrease";

        public override string DisplayName => TranslatedStrings.T("Zoom to click magnification +", "Settings");

        /// <summary>
        /// The short text is the long text, translated again on each read.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => TranslatedStrings.T("Increase the magnification for zoom to click with eye gaze input.", "Settings");
        public override bool IsValidAutoRepeatCommand => true;
        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }

        /// <summary>
        /// Yields add.wmf then zoom_in.wmf, the counterparts of the subtract and zoom_out pair, for
        /// every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
            yield return "zoom_in.wmf";
        }

        private IncreaseEyeGazeZoomMagnificationCommandDefinition()
        {
        }
    }
}
