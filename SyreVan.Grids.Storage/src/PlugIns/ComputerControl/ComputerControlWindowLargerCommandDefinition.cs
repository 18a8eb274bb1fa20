/*
 * Defines the command that enlarges the Grid window, held as one shared instance created on first
 * read. Unlike the alignment command it derives straight from CommandDefinition, so it declares no
 * parameters of its own here. It is flagged as a valid auto-repeat command and executes as
 * non-blocking single-activation.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    using System.Collections.Generic;
    using Grids.Storage.Grid3.Common;
    using Translation;

    public class ComputerControlWindowLargerCommandDefinition : CommandDefinition
    {
        private static ComputerControlWindowLargerCommandDefinition _instance;

        public static ComputerControlWindowLargerCommandDefinition Instance => _instance ?? (_instance = new ComputerControlWindowLargerCommandDefinition());

        public override string ID => "ComputerControl.ComputerControlWindowLarger";

        public override string DisplayName => StringTranslator.T("Grid larger", "Computer Control");

        /// <summary>
        /// Reuses the full description, so both texts show the same translated sentence.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Increase the size of the Grid window.", "Computer Control Descriptions");

        /// <summary>
        /// Set to true here; none of the other definitions in this group override this property.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlGridWindow;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "grid_window_large.wmf";
        }

        private ComputerControlWindowLargerCommandDefinition() {}
    }
}
