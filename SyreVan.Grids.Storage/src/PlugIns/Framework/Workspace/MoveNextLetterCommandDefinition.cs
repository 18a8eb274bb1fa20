/*
 * Defines the single shared "Next letter" editing command, which moves the cursor one letter
 * forward in the writing area. It allows auto-repeat, runs synchronously without blocking, and
 * shows the chevron_1_next.wmf symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class MoveNextLetterCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Set on the first read of Instance and reused afterwards.
        /// </summary>
        private static MoveNextLetterCommandDefinition _instance;
        public static MoveNextLetterCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new MoveNextLetterCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.NextLetter"; }
        }
        public override string DisplayName
        {
            get { return this.T("Next letter"); }
        }
        public override string DisplayShortDescription
        {
            get { return this.T("Move the cursor to the next letter."); }
        }
        public override string DisplayDescription
        {
            get { return this.T("Move the cursor to the next letter in the writing area."); }
        }
        /// <summary>
        /// Marked valid for auto-repeat, so the command may be repeated while it stays activated.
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
        /// One fixed picture, independent of the language argument.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "chevron_1_next.wmf";
        }
        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain an object.
        /// </summary>
        private MoveNextLetterCommandDefinition()
        {

        }
    }
}
