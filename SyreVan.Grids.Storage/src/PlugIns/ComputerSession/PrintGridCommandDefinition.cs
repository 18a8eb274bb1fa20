/*
 * Describes the command that prints the current grid, as one lazily created instance. Unlike the
 * other session commands beside it, it runs asynchronously, and it keeps the base class's
 * IsValidGridCommand value because it does not override it.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    public class PrintGridCommandDefinition:CommandDefinition
    {
        private static PrintGridCommandDefinition _instance;
        public static PrintGridCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new PrintGridCommandDefinition());
            }
        }

        private PrintGridCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Settings.PrintGrid"; }
        }

        public override string DisplayName { get { return "Print grid".T("Settings"); } }

        public override string DisplayShortDescription { get { return "Print the current grid.".T("Settings"); } }

        /// <summary>
        /// The two newline escapes put the printer hint in its own paragraph; the short description
        /// leaves it out.
        /// </summary>
        public override string DisplayDescription { get { return "Print the current grid.\n\nYou can select which printer to use in Settings.".T("Settings"); } }

        public override CommandCategory Category { get { return CommandCategories.Grid3; } }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Returned for every parameter set, unlike the blocking mode of the other session
            // commands.
            return CommandExecutionType.Asynchronous;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "print.wmf";
        }
    }
}
