/*
 * Describes the "Sms" workspace cell, the writing area for composing SMS messages. It is in the
 * SmsWorkspace category, which the Send and Instant SMS commands also use. Instance is a single
 * shared object created when the class is initialised.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms.WorkspaceCells
{
    public class SmsWorkspaceInfo : WorkspaceInfoDefinitionBase
    {
        public static SmsWorkspaceInfo Instance = new SmsWorkspaceInfo();

        private SmsWorkspaceInfo() {}

        public override string CellSubType => "Sms";

        public override string DisplayName => StringTranslator.T("SMS writing area", "Workspace Types");

        public override string ShortDescription => StringTranslator.T("Writing area for composing SMS messages.", "Workspace Types");

        public override string LongDescription => StringTranslator.T("Writing area for composing SMS messages.", "Workspace Types");

        public override CommandCategory Category => CommandCategories.SmsWorkspace;

        /// <summary>
        /// Translated under the "Workspace" context rather than the "Workspace Types" context used
        /// by the other texts.
        /// </summary>
        public override string EditModeText => StringTranslator.T("Write SMS messages here", "Workspace");
    }
}
