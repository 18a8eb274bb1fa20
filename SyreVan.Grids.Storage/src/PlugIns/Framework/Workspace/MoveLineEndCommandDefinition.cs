/*
 * Defines the single shared "End of line" editing command, which moves the cursor to the end of
 * the current line. It runs synchronously without blocking and shows the line_end.wmf symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class MoveLineEndCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Set on the first read of Instance and reused afterwards.
        /// </summary>
        private static MoveLineEndCommandDefinition _instance;
        public static MoveLineEndCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new MoveLineEndCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.LineEnd"; }
        }
        public override string DisplayName
        {
            get { return this.T("End of line"); }
        }
        public override string DisplayShortDescription
        {
            get { return this.T("Move the cursor to the end of the line."); }
        }
        /// <summary>
        /// Both descriptions translate the identical sentence.
        /// </summary>
        public override string DisplayDescription
        {
            get { return this.T("Move the cursor to the end of the line."); }
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceEditing; }
        }
        /// <summary>
        /// No auto-repeat override exists here, so the base class setting applies.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "line_end.wmf";
        }
        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain an object.
        /// </summary>
        private MoveLineEndCommandDefinition()
        {

        }
    }
}
