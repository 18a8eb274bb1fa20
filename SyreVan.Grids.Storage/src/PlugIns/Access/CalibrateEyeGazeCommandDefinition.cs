/*
 * Describes the eye gaze calibration command as one shared definition. It has a fixed ID, a name
 * and descriptions translated under the "Settings" context, the eye gaze access category, one
 * execution type and a single symbol file.
 */
using System.Collections.Generic;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class CalibrateEyeGazeCommandDefinition : CommandDefinition
    {
        private static CalibrateEyeGazeCommandDefinition _instance;
        /// <summary>
        /// Built on first read and reused afterwards, so every caller gets the same object. The
        /// private constructor at the end leaves this property as the only way to obtain one.
        /// </summary>
        public static CalibrateEyeGazeCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new CalibrateEyeGazeCommandDefinition()); }
        }

        public override string ID
        {
            get { return "SettingsCalibrateEyeGaze"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Calibrate", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Recalibrate your eye gaze.", "Settings"); }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Start the calibrate process for the selected eye gaze device.", "Settings"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessEyeGaze; }
        }

        /// <summary>
        /// Ignores the parameters and returns the same execution type for every activation.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated. The language is not used,
        /// and every language gets the same one symbol name.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "eyegaze_calibrate.wmf";
        }

        private CalibrateEyeGazeCommandDefinition()
        {
        }
    }
}
