/*
 * Defines the shared command that places the pointer at a given screen position. Unlike
 * MoveMouseByCommandDefinition, the position is absolute rather than relative to the pointer, and
 * this class leaves IsValidAutoRepeatCommand to the base.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MoveMouseToCommandDefinition : ScreenCoordinateCommandDefinitionBase
    {
        private static MoveMouseToCommandDefinition _instance;
        /// <summary>
        /// Created on the first read, and the private constructor leaves this as the only instance.
        /// </summary>
        public static MoveMouseToCommandDefinition Instance => _instance ?? (_instance = new MoveMouseToCommandDefinition());

        public override string ID => "ComputerControl.MoveMouseTo";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Set mouse position", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Move the mouse pointer.", "Computer Control Short Descriptions");

        public override string DisplayDescription => SyreVan.Translation.StringTranslator.T("Move the mouse pointer to a specified position on the screen.", "Computer Control Descriptions");

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlIndirectMouse;

        /// <summary>
        /// Uses the same icon as the relative move command. The language argument is not used.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mouse-move.wmf";
        }

        private MoveMouseToCommandDefinition()
        {
        }
    }
}
