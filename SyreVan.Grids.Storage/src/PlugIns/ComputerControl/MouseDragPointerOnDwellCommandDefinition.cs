/*
 * Defines the shared "dwell to drag" command, a dwell toggle that takes its button parameter from
 * MouseDwellClickCommandDefinitionBase. It differs from MouseDragClickCommandDefinition, which
 * presses the button as soon as it runs rather than setting the next dwell action.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MouseDragPointerOnDwellCommandDefinition : MouseDwellClickCommandDefinitionBase
    {
        private static MouseDragPointerOnDwellCommandDefinition _instance;
        /// <summary>
        /// Built on the first read and returned on every later read.
        /// </summary>
        public static MouseDragPointerOnDwellCommandDefinition Instance => _instance ?? (_instance = new MouseDragPointerOnDwellCommandDefinition());

        public override string ID => "ComputerControl.MouseDragPointerOnDwell";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Dwell to drag", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Set dwell action to drag the mouse pointer.", "Computer Control Short Descriptions");

        /// <summary>
        /// Translated under the "Computer Control Descriptions" context, unlike the option texts
        /// below.
        /// </summary>
        public override string DisplayIndicatorDescription => SyreVan.Translation.StringTranslator.T("Change colour when ready to drag.", "Computer Control Descriptions");

        public override string TemporaryOptionText => SyreVan.Translation.StringTranslator.T("Drag once", "Computer Control Short Descriptions");

        public override string OnOptionText => SyreVan.Translation.StringTranslator.T("Drag lock", "Computer Control Short Descriptions");

        /// <summary>
        /// Plain button icons come first and drag icons second, the reverse of the order in
        /// MouseDragClickCommandDefinition. The language argument is ignored.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mouse_left.wmf";
            yield return "mouse_middle.wmf";
            yield return "mouse_right.wmf";

            yield return "mouse-drag.wmf";
            yield return "mouse-middle-drag.wmf";
            yield return "mouse-right-drag.wmf";
        }

        private MouseDragPointerOnDwellCommandDefinition()
        {
        }
    }
}
