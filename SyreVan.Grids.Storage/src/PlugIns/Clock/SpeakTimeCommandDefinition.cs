/*
 * Defines the speak-time command as a lazily created single instance. It derives from
 * CommandDefinition directly, so it has no date-format parameter and sets the Clock category
 * itself.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Clock
{
    public class SpeakTimeCommandDefinition : CommandDefinition
    {
        #region Singleton pattern

        /// <summary>
        /// Stays null until Instance is first read, and then holds the one object.
        /// </summary>
        private static SpeakTimeCommandDefinition _instance;

        /// <summary>
        /// Creates the object on first read and returns the same object on every later read.
        /// </summary>
        public static SpeakTimeCommandDefinition Instance { get { return _instance ?? (_instance = new SpeakTimeCommandDefinition()); } }

        private SpeakTimeCommandDefinition() { }

        #endregion

        #region Overrides of CommandDefinition

        public override string ID
        {
            // Same text as ClockConstants.SpeakTimeCommandId; keep them equal.
            get { return "ClockSpeakTime"; }
        }

        public override string DisplayName
        {
            get { return "Speak time".T("Clock"); }
        }

        public override string DisplayShortDescription
        {
            // Returns the full description, so the short and long descriptions always match.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Speak the current time.".T("Clock"); }
        }

        public override CommandCategory Category
        {
            // Needed here because this class does not inherit the Clock category from
            // DateCommandDefinitionBase.
            get { return CommandCategories.Clock; }
        }

        #endregion

        #region Overrides of CommandDefinition

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "speak_time.wmf";
        }

        #endregion

        /// <summary>
        /// Always asynchronous, matching the speak-date command.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }
    }
}
