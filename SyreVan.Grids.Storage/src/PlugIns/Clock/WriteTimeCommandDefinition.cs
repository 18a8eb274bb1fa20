/*
 * Defines the write-time command as a lazily created single instance. It derives from
 * CommandDefinition directly, so it has no date-format parameter and sets the Clock category
 * itself.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Clock
{
    public class WriteTimeCommandDefinition : CommandDefinition
    {
        #region Singleton pattern

        /// <summary>
        /// Stays null until Instance is first read, and then holds the one object.
        /// </summary>
        private static WriteTimeCommandDefinition _instance;

        /// <summary>
        /// Creates the object on first read and returns the same object on every later read.
        /// </summary>
        public static WriteTimeCommandDefinition Instance { get { return _instance ?? (_instance = new WriteTimeCommandDefinition()); } }

        private WriteTimeCommandDefinition() { }

        #endregion

        #region Overrides of CommandDefinition

        public override string ID
        {
            // Same text as ClockConstants.WriteTimeCommandId; keep them equal.
            get { return "ClockWriteTime"; }
        }

        public override string DisplayName
        {
            get { return "Write time".T("Clock"); }
        }

        public override string DisplayShortDescription
        {
            // Returns the full description, so the short and long descriptions always match.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Write the current time.".T("Clock"); }
        }

        public override CommandCategory Category
        {
            // Needed because this class does not inherit the Clock category from
            // DateCommandDefinitionBase.
            get { return CommandCategories.Clock; }
        }

        #endregion

        #region Overrides of CommandDefinition

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "clock.wmf";
        }

        /// <summary>
        /// Ignores the parameters and matches the execution type of the write-date command.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        #endregion
    }
}
