/*
 * Describes the command that closes the application, exposed through one lazily created instance.
 * Each member returns a fixed value or freshly formatted translated text, so the cached instance
 * is the only state it keeps.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    public class ExitCommandDefinition:CommandDefinition
    {
        private static ExitCommandDefinition _instance;
        public static ExitCommandDefinition Instance
        {
            get
            {
                // Built on first read and reused afterwards; the private constructor makes this
                // the only source of an instance.
                return _instance ?? (_instance = new ExitCommandDefinition());
            }
        }

        private ExitCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Settings.Exit"; }
        }

        public override bool IsJumpCommand { get { return true; } }

        /// <summary>
        /// Translation runs before formatting, so a translated pattern must keep {0}; with AppName
        /// "Grid" the English result is "Exit Grid".
        /// </summary>
        public override string DisplayName { get { return string.Format("Exit {0}".T("Settings"), PlatformUtility.AppName); } }

        public override string DisplayShortDescription { get { return DisplayDescription; } }

        public override string DisplayDescription { get { return string.Format("Close the {0} application.".T("Settings"), PlatformUtility.AppName); } }

        public override CommandCategory Category { get { return CommandCategories.Grid3; } }

        public override bool IsValidGridCommand
        {
            get { return false; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "exit.wmf";
        }
    }
}
