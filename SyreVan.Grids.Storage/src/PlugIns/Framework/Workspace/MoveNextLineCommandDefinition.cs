/*
 * Defines the single shared "Next line" editing command, which moves the cursor to the next line
 * of the writing area. It allows auto-repeat, runs synchronously without blocking, and suggests
 * two symbol pictures.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class MoveNextLineCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Filled on the first read of Instance and reused on every later read.
        /// </summary>
        private static MoveNextLineCommandDefinition _instance;
        public static MoveNextLineCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new MoveNextLineCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.NextLine"; }
        }
        public override string DisplayName
        {
            get { return this.T("Next line"); }
        }
        public override string DisplayShortDescription
        {
            get { return this.T("Move the cursor to the next line."); }
        }
        public override string DisplayDescription
        {
            get { return this.T("Move the cursor to the next line in the writing area."); }
        }
        /// <summary>
        /// Auto-repeat is allowed, as for the next-letter command.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get
            {
                return true;
            }
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceEditing; }
        }
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        /// <summary>
        /// Yields two symbol references for every language, chevron_1_s.wmf first and then
        /// line_next.wmf.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "chevron_1_s.wmf";
            yield return "line_next.wmf";
        }
        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain an object.
        /// </summary>
        private MoveNextLineCommandDefinition()
        {

        }
    }
}
