/*
 * Defines the shared command that moves the pointer to the centre of the next screen. It derives
 * straight from CommandDefinition, declares no parameters and runs as a blocking single
 * activation.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MoveMouseToNextScreenCommandDefinition : CommandDefinition
    {
        private static MoveMouseToNextScreenCommandDefinition _instance;
        /// <summary>
        /// Built on the first read and reused afterwards.
        /// </summary>
        public static MoveMouseToNextScreenCommandDefinition Instance => _instance ?? (_instance = new MoveMouseToNextScreenCommandDefinition());

        public override string ID => "ComputerControl.MoveMouseToNextScreen";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Move mouse to next screen", "Computer Control");

        /// <summary>
        /// The short text reuses DisplayDescription, which does the translating.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => SyreVan.Translation.StringTranslator.T("Move the mouse pointer to the centre of the next screen.", "Computer Control Descriptions");

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlIndirectMouse;

        /// <summary>
        /// Returns a blocking type whatever the parameters, unlike the non-blocking type the dwell
        /// and drag commands return.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // One icon, and the language argument is ignored.
            yield return "mouse_to_screen.wmf";
        }

        private MoveMouseToNextScreenCommandDefinition()
        {
        }
    }
}
