/*
 * Defines the single shared "Enter" command, which starts a new line in the writing area. It can
 * auto-repeat, runs synchronously without blocking, and shows the enter.wmf symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class InsertEnterCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Created on the first read of Instance, then reused.
        /// </summary>
        private static InsertEnterCommandDefinition _instance;
        public static InsertEnterCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new InsertEnterCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.Enter"; }
        }
        public override string DisplayName
        {
            get { return this.T("Enter"); }
        }
        public override string DisplayDescription
        {
            get { return this.T("Start a new line in the writing area."); }
        }
        public override string DisplayShortDescription
        {
            // Reuses the long description, so both description texts are the same translated
            // sentence.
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
        /// The only symbol picture suggested for this command, for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "enter.wmf";
        }
        /// <summary>
        /// The constructor is protected, but Instance always creates this exact class.
        /// </summary>
        protected InsertEnterCommandDefinition()
        {

        }
    }
}
