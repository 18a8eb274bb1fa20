/*
 * Defines the shared "dwell to click" command. It is a dwell toggle whose button parameter, toggle
 * actions and execution type come from MouseDwellClickCommandDefinitionBase, and this class adds
 * its translated texts and icons.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MouseClickOnDwellCommandDefinition : MouseDwellClickCommandDefinitionBase
    {
        private static MouseClickOnDwellCommandDefinition _instance;

        /// <summary>
        /// Created on the first read, and the private constructor makes this the only instance.
        /// </summary>
        public static MouseClickOnDwellCommandDefinition Instance => _instance ?? (_instance = new MouseClickOnDwellCommandDefinition());

        public override string ID => "ComputerControl.MouseClickOnDwell";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Dwell to click", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Set dwell action to click a mouse button.", "Computer Control Short Descriptions");

        /// <summary>
        /// Translated under the descriptions context, while the two option texts below use the
        /// plain "Computer Control" context.
        /// </summary>
        public override string DisplayIndicatorDescription => SyreVan.Translation.StringTranslator.T("Change colour when ready to click.", "Computer Control Descriptions");

        public override string TemporaryOptionText => SyreVan.Translation.StringTranslator.T("Click once", "Computer Control");

        public override string OnOptionText => SyreVan.Translation.StringTranslator.T("Click lock", "Computer Control");

        /// <summary>
        /// Three button icons for left, middle and right, then three single-click icons in the same
        /// order. The language argument is not used.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mouse_left.wmf";
            yield return "mouse_middle.wmf";
            yield return "mouse_right.wmf";

            yield return "mouse-single-click.wmf";
            yield return "mouse-single-middle-click.wmf";
            yield return "mouse-single-right-click.wmf";
        }

        private MouseClickOnDwellCommandDefinition()
        {
        }

        /// <summary>
        /// Returns the same shared group object as the base class, which keeps this command in one
        /// group with every other dwell command.
        /// </summary>
        public override object IndicatorGroup
        {
            get
            {
                return SelectMouseClickOnDwellIndicatorGroup.Instance;
            }
        }
    }
}
