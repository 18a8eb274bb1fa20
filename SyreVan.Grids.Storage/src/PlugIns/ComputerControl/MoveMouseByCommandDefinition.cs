/*
 * Defines the shared command that moves the pointer a set distance from its current position. It
 * builds on ScreenCoordinateCommandDefinitionBase, which the move-to and in-window commands also
 * use.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MoveMouseByCommandDefinition : ScreenCoordinateCommandDefinitionBase
    {
        private static MoveMouseByCommandDefinition _instance;

        /// <summary>
        /// Built on the first read, then reused.
        /// </summary>
        public static MoveMouseByCommandDefinition Instance => _instance ?? (_instance = new MoveMouseByCommandDefinition());

        public override string ID => "ComputerControl.MoveMouseBy";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Move mouse", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Move the mouse pointer from its current position.", "Computer Control Short Descriptions");

        public override string DisplayDescription => SyreVan.Translation.StringTranslator.T("Move the mouse pointer by a specified distance on the screen.", "Computer Control Descriptions");

        /// <summary>
        /// Among the commands in these files, only this one sets this to true, marking it as valid
        /// for auto-repeat.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlIndirectMouse;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Shares its icon with MoveMouseToCommandDefinition and
            // MouseMoveOnDwellCommandDefinition, and the language argument is not used.
            yield return "mouse-move.wmf";
        }

        private MoveMouseByCommandDefinition()
        {
        }
    }
}
