/*
 * Defines the command that moves the grid window to a side, corner or centre of the screen, as one
 * shared object reached through Instance. The horizontal and vertical alignment parameters and the
 * execution type come from the base alignment definition. This class supplies the identity,
 * translated texts, requirement, category and symbol.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    using System.Collections.Generic;
    using Grid3.Common;
    using Translation;

    public class AlignGridWindowCommandDefinition : AlignmentCommandDefinition
    {
        private static AlignGridWindowCommandDefinition _instance;

        /// <summary>
        /// The object is built on the first read and kept in the static field, so later reads
        /// return that same object; the private constructor keeps callers from making another.
        /// </summary>
        public static AlignGridWindowCommandDefinition Instance => _instance ?? (_instance = new AlignGridWindowCommandDefinition());

        public override string ID => "ComputerControl.AlignGridWindow";

        public override string DisplayName => StringTranslator.T("Grid position", "Computer Control");

        public override string DisplayShortDescription => StringTranslator.T("Change the position of the grid window.", "Computer Control Short Descriptions");

        public override string DisplayDescription => StringTranslator.T("Move the grid window to a different position on the screen.  You can move the window to one of the sides or corners of the screen or the centre of the screen.", "Computer Control Descriptions");

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlGridWindow;

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "align_grid.wmf";
        }

        private AlignGridWindowCommandDefinition() {}
    }
}
