/*
 * Defines the shared "dwell to double click" command. The button parameter, toggle actions,
 * execution type and indicator group come from MouseDwellClickCommandDefinitionBase and
 * MouseDwellCommandDefinitionBase, so this class only supplies texts and icons.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MouseDoubleClickOnDwellCommandDefinition : MouseDwellClickCommandDefinitionBase
    {
        private static MouseDoubleClickOnDwellCommandDefinition _instance;
        /// <summary>
        /// The first read builds the instance, and later reads reuse it.
        /// </summary>
        public static MouseDoubleClickOnDwellCommandDefinition Instance => _instance ?? (_instance = new MouseDoubleClickOnDwellCommandDefinition());

        public override string ID => "ComputerControl.MouseDoubleClickOnDwell";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Dwell to double click", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Set dwell action to double click a mouse button.", "Computer Control Short Descriptions");

        /// <summary>
        /// Unlike the single-click command, these three texts are translated under the "Computer
        /// Control Short Descriptions" context.
        /// </summary>
        public override string DisplayIndicatorDescription => SyreVan.Translation.StringTranslator.T("Change colour when ready to double click.", "Computer Control Short Descriptions");

        public override string TemporaryOptionText => SyreVan.Translation.StringTranslator.T("Double click once", "Computer Control Short Descriptions");

        public override string OnOptionText => SyreVan.Translation.StringTranslator.T("Double click lock", "Computer Control Short Descriptions");

        /// <summary>
        /// Button icons for left, middle and right, then the matching double-click icons in the
        /// same order. The language argument is ignored.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mouse_left.wmf";
            yield return "mouse_middle.wmf";
            yield return "mouse_right.wmf";

            yield return "mouse-double-click.wmf";
            yield return "mouse-double-middle-click.wmf";
            yield return "mouse-double-right-click.wmf";
        }

        private MouseDoubleClickOnDwellCommandDefinition()
        {
        }
    }
}
