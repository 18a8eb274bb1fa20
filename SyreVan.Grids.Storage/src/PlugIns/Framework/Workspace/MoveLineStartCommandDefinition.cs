/*
 * Defines the single shared "Start of line" editing command, which moves the cursor to the start
 * of the current line. It runs synchronously without blocking and shows the line_start.wmf symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class MoveLineStartCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Filled on the first read of Instance and reused afterwards.
        /// </summary>
        private static MoveLineStartCommandDefinition _instance;
        public static MoveLineStartCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new MoveLineStartCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.LineStart"; }
        }
        public override string DisplayName
        {
            get { return this.T("Start of line"); }
        }
        public override string DisplayShortDescription
        {
            get { return this.T("Move the cursor to the start of the line."); }
        }
        /// <summary>
        /// Both descriptions translate the same sentence, so they always read alike.
        /// </summary>
        public override string DisplayDescription
        {
            get { return this.T("Move the cursor to the start of the line."); }
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceEditing; }
        }
        /// <summary>
        /// Auto-repeat is left at the base class setting, since it is not overridden here.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "line_start.wmf";
        }
        /// <summary>
        /// The constructor is private, so no subclass exists and Instance is the only way to obtain
        /// an object.
        /// </summary>
        private MoveLineStartCommandDefinition()
        {

        }
    }
}
