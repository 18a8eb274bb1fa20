/*
 * Defines the single shared "End of text" editing command, which moves the cursor to the end of
 * the writing area. It has fixed texts, the document_end.wmf symbol and synchronous non-blocking
 * execution.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class MoveEndCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Set on the first read of Instance and reused afterwards.
        /// </summary>
        private static MoveEndCommandDefinition _instance;
        public static MoveEndCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new MoveEndCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.DocumentEnd"; }
        }
        public override string DisplayName
        {
            get { return this.T("End of text"); }
        }
        public override string DisplayShortDescription
        {
            get { return this.T("Move the cursor to the end of the text."); }
        }
        /// <summary>
        /// Same meaning as the short description, but worded around the writing area.
        /// </summary>
        public override string DisplayDescription
        {
            get { return this.T("Move the cursor to the end of the writing area."); }
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceEditing; }
        }
        /// <summary>
        /// IsValidAutoRepeatCommand is not overridden here, unlike the next-letter and next-line
        /// commands, so the base class value applies.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "document_end.wmf";
        }
        /// <summary>
        /// The constructor is private, so no subclass can exist and Instance is the only way to
        /// obtain an object.
        /// </summary>
        private MoveEndCommandDefinition()
        {

        }
    }
}
