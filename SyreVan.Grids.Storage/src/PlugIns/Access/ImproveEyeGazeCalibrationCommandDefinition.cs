/*
 * Defines the command that refines an existing eye gaze calibration. Its text says it needs a
 * previous calibration and support from the device. It is the only command in this group shown
 * with a synchronous, single-activation, blocking execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class ImproveEyeGazeCalibrationCommandDefinition : CommandDefinition
    {
        private static ImproveEyeGazeCalibrationCommandDefinition _instance;

        /// <summary>
        /// This is a lazy singleton. The first read creates the object, and every later read
        /// returns the stored instance.
        /// </summary>
        public static ImproveEyeGazeCalibrationCommandDefinition Instance => _instance ?? (_instance = new ImproveEyeGazeCalibrationCommandDefinition());

        public override string ID => "SettingsImproveEyeGazeCalibration";

        public override string DisplayName => TranslatedStrings.T("Improve calibration", "Settings");

        public override string DisplayShortDescription => TranslatedStrings.T("Improve eye gaze calibration.", "Settings");

        /// <summary>
        /// The translated text warns that the command requires a prior calibration and that some
        /// devices do not support it.
        /// </summary>
        public override string DisplayDescription => TranslatedStrings.T("Improve an existing calibration for the selected eye gaze device. This can only be used if you have already calibrated. This command is not supported by all eye gaze devices.", "Settings");

        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // This returns the blocking synchronous type for any parameters, unlike the
            // non-blocking monitor command and the asynchronous dwell commands.
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // A single symbol is yielded whatever the language.
            yield return "eyegaze_calibrate.wmf";
        }

        private ImproveEyeGazeCalibrationCommandDefinition()
        {
        }
    }
}
