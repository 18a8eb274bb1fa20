/*
 * Defines the toggle command that shows or hides the menu bar above grids, with translated on and
 * off option texts and an indicator description. It sits in the Grid3 category, executes as
 * blocking single-activation and lists one symbol. The single instance is created on the first
 * read of Instance.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    using System.Collections.Generic;
    using Grid3.Common;
    using Translation;

    public class ToggleMenuCommandDefinition : ToggleCommandDefinition
    {
        private static ToggleMenuCommandDefinition _instance;

        public static ToggleMenuCommandDefinition Instance => _instance ?? (_instance = new ToggleMenuCommandDefinition());

        public override string ID => "Settings.ToggleMenu";

        public override string DisplayName => StringTranslator.T("Menu bar", "Settings");

        public override string DisplayShortDescription => StringTranslator.T("Display or hide the menu bar above grids.", "Settings");

        /// <summary>
        /// The long text adds that the command matches pressing F12, which the short text leaves
        /// out.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Display or hide the menu bar above grids, equivalent to pressing F12 on the keyboard.", "Settings");
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when menu is shown.", "Settings");

        /// <summary>
        /// These are the labels for the two toggle states; the on state shows the menu and the off
        /// state hides it.
        /// </summary>
        public override string OnOptionText => StringTranslator.T("Show menu", "Settings");
        public override string OffOptionText => StringTranslator.T("Hide menu", "Settings");

        public override CommandCategory Category => CommandCategories.Grid3;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "window_maximise.wmf";
        }

        private ToggleMenuCommandDefinition() {}
    }
}
