/*
 * Describes the command that logs off the current Windows user, served as one lazily created
 * instance whose members all return fixed or translated values. The command is filed under power
 * control, reports false for IsValidGridCommand and runs synchronously and blocking whatever
 * parameters are passed.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    public class LogOffCommandDefinition:CommandDefinition
    {
        private static LogOffCommandDefinition _instance;
        public static LogOffCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new LogOffCommandDefinition());
            }
        }

        private LogOffCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Settings.LogOff"; }
        }

        public override string DisplayName { get { return "Log off Windows".T("Settings"); } }

        /// <summary>
        /// Short and full descriptions are the same translated text.
        /// </summary>
        public override string DisplayShortDescription { get { return DisplayDescription; } }

        public override string DisplayDescription { get { return "Log off the current Windows user to allow someone else to log on.".T("Settings"); } }

        public override CommandCategory Category { get { return CommandCategories.ComputerControlPower; } }

        public override bool IsValidGridCommand
        {
            get { return false; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        /// <summary>
        /// Sealed iterator that ignores the language and yields one symbol file name when
        /// enumerated.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "log_off.wmf";
        }
    }
}
