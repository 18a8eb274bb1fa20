/*
 * Defines the speak-date command as a lazily created single instance. Its category and its
 * date-format parameter come from DateCommandDefinitionBase, and it runs asynchronously whatever
 * its parameters are.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Clock
{
    public class SpeakDateCommandDefinition : DateCommandDefinitionBase
    {
        #region Singleton pattern

        /// <summary>
        /// Stays null until Instance is first read, and then holds the one object.
        /// </summary>
        private static SpeakDateCommandDefinition _instance;

        /// <summary>
        /// Creates the object on first read and returns the same object on every later read.
        /// </summary>
        public static SpeakDateCommandDefinition Instance { get { return _instance ?? (_instance = new SpeakDateCommandDefinition()); } }

        private SpeakDateCommandDefinition() { }

        #endregion

        #region Overrides of CommandDefinition

        public override string ID
        {
            // Same text as ClockConstants.SpeakDateCommandId; keep them equal.
            get { return "ClockSpeakDate"; }
        }

        public override string DisplayName
        {
            get { return "Speak date".T("Clock"); }
        }

        public override string DisplayShortDescription
        {
            // Returns the full description, so the short and long descriptions always match.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Speak the current date.".T("Clock"); }
        }

        #endregion

        #region Overrides of CommandDefinition


        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "speak_date.wmf";
        }

        #endregion

        /// <summary>
        /// Ignores the parameters, so every format choice runs the same way.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }
    }
}
