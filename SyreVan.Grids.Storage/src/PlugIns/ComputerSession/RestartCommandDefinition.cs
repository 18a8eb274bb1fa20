/*
 * Describes the restart-computer command as one lazily created instance inside the Singleton
 * region. It shares the power-control category and synchronous blocking execution with the log-off
 * command and, like it, reports false for IsValidGridCommand.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    public class RestartCommandDefinition : CommandDefinition
    {
        #region Singleton

        static RestartCommandDefinition _instance;
        public static RestartCommandDefinition Instance
        {
            get
            {
                // The null-coalescing assignment builds the instance on first read only; later
                // reads return the cached object.
                return _instance ?? (_instance = new RestartCommandDefinition());
            }
        }

        private RestartCommandDefinition()
        {
        }

        #endregion

        public override string ID
        {
            get { return "Settings.Restart"; }
        }

        public override string DisplayName { get { return "Restart computer".T("Settings"); } }

        /// <summary>
        /// Reuses DisplayDescription, so changing that text changes both.
        /// </summary>
        public override string DisplayShortDescription { get { return DisplayDescription; } }

        public override string DisplayDescription { get { return "Shut down and then restart the computer.".T("Settings"); } }

        public override CommandCategory Category { get { return CommandCategories.ComputerControlPower; } }

        public override bool IsValidGridCommand { get { return false; } }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is ignored; one file name is yielded.
            yield return "restart.wmf";
        }
    }
}
