/*
 * Defines the single shared "Space" command, which writes a space into the writing area. It can
 * auto-repeat, runs synchronously without blocking, and shows the space.wmf symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class InsertSpaceCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Set on the first read of Instance and reused afterwards.
        /// </summary>
        private static InsertSpaceCommandDefinition _instance;
        public static InsertSpaceCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new InsertSpaceCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.Space"; }
        }
        public override string DisplayName
        {
            get { return this.T("Space"); }
        }
        public override string DisplayDescription
        {
            get { return this.T("Write a space into the writing area."); }
        }
        public override string DisplayShortDescription
        {
            // Returns the long description, so both texts match.
            get { return DisplayDescription; }
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceActions; }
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
        /// <summary>
        /// One fixed symbol picture, regardless of the language argument.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "space.wmf";
        }
        /// <summary>
        /// The constructor is protected, so subclassing is possible, but Instance always returns
        /// this class.
        /// </summary>
        protected InsertSpaceCommandDefinition()
        {

        }
    }
}
