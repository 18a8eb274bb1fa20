/*
 * Defines the shared "dwell to place mouse" command. It derives straight from
 * MouseDwellCommandDefinitionBase, so it has no button parameter. It adds texts, a sort index and
 * one icon.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MouseMoveOnDwellCommandDefinition : MouseDwellCommandDefinitionBase
    {
        private static MouseMoveOnDwellCommandDefinition _instance;
        /// <summary>
        /// Built on the first read, and later reads return the same object.
        /// </summary>
        public static MouseMoveOnDwellCommandDefinition Instance => _instance ?? (_instance = new MouseMoveOnDwellCommandDefinition());

        public override string ID => "ComputerControl.MouseMoveOnDwell";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Dwell to place mouse", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Set dwell action to place the mouse pointer.", "Computer Control Short Descriptions");

        /// <summary>
        /// Like the option texts, this is translated under the short-descriptions context.
        /// </summary>
        public override string DisplayIndicatorDescription => SyreVan.Translation.StringTranslator.T("Change colour when ready to move place mouse.", "Computer Control Short Descriptions");

        public override string TemporaryOptionText => SyreVan.Translation.StringTranslator.T("Place mouse once", "Computer Control Short Descriptions");

        public override string OnOptionText => SyreVan.Translation.StringTranslator.T("Place mouse lock", "Computer Control Short Descriptions");

        /// <summary>
        /// Set to 1, against 2 for CancelMouseDwellCommandDefinition.
        /// </summary>
        public override int SortIndex => 1;

        /// <summary>
        /// Uses one icon that the move-mouse commands also use. The language argument is ignored.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mouse-move.wmf";
        }

        private MouseMoveOnDwellCommandDefinition()
        {
        }
    }
}
