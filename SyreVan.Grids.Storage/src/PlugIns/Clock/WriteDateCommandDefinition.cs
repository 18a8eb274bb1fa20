/*
 * Defines the write-date command as a lazily created single instance. It takes its category and
 * date-format parameter from DateCommandDefinitionBase and runs as a synchronous single activation
 * that does not block.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Clock
{
    public class WriteDateCommandDefinition : DateCommandDefinitionBase
    {
        #region Singleton pattern

        /// <summary>
        /// Stays null until Instance is first read, and then holds the one object.
        /// </summary>
        private static WriteDateCommandDefinition _instance;

        /// <summary>
        /// Creates the object on first read and returns the same object on every later read.
        /// </summary>
        public static WriteDateCommandDefinition Instance { get { return _instance ?? (_instance = new WriteDateCommandDefinition()); } }

        private WriteDateCommandDefinition() { }

        #endregion

        #region Overrides of CommandDefinition

        public override string ID
        {
            // Same text as ClockConstants.WriteDateCommandId; keep them equal.
            get { return "ClockWriteDate"; }
        }

        public override string DisplayName
        {
            get { return "Write date".T("Clock"); }
        }

        public override string DisplayShortDescription
        {
            // Returns the full description, so the short and long descriptions always match.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Write the current date.".T("Clock"); }
        }

        #endregion

        #region Overrides of CommandDefinition

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "calendar.wmf";
        }

        /// <summary>
        /// Ignores the parameters; unlike the asynchronous speak commands, the write commands use
        /// this synchronous type.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        #endregion
    }
}
