/*
 * Defines the single shared "Quick write" command, which writes the current cell's label and
 * picture into the writing area. It has a fixed ID, translated texts, one symbol picture and
 * synchronous non-blocking execution.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class InsertCellTextCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Filled on the first read of Instance and returned on every later read.
        /// </summary>
        private static InsertCellTextCommandDefinition _instance;
        public static InsertCellTextCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new InsertCellTextCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.InsertCellText"; }
        }
        public override string DisplayName
        {
            get { return this.T("Quick write"); }
        }
        public override string DisplayDescription
        {
            // Returns the short description, so both description texts are identical.
            get { return DisplayShortDescription; }
        }
        public override string DisplayShortDescription
        {
            get { return this.T("Write the label and picture of this cell into the writing area."); }
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceActions; }
        }
        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }
        /// <summary>
        /// Disallowed as a switch command and as a grid command, and hidden from the command
        /// browser, while auto-repeat stays allowed.
        /// </summary>
        public override bool IsValidSwitchCommand
        {
            get { return false; }
        }
        public override bool IsValidGridCommand
        {
            get { return false; }
        }
        public override bool IsValidAutoRepeatCommand
        {
            get
            {
                return true;
            }
        }
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "write_cell.wmf";
        }
        /// <summary>
        /// The constructor is protected, so subclasses can exist, but Instance always builds this
        /// exact type.
        /// </summary>
        protected InsertCellTextCommandDefinition()
        {

        }
    }
}
