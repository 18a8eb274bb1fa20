/*
 * Defines the shared command that moves the pointer to a position inside the focused window. Like
 * the other move commands, it builds on ScreenCoordinateCommandDefinitionBase.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MoveMouseRelativeToFocusedCommandDefinition : ScreenCoordinateCommandDefinitionBase
    {
        private static MoveMouseRelativeToFocusedCommandDefinition _instance;
        /// <summary>
        /// The first read creates the instance, and later reads reuse it.
        /// </summary>
        public static MoveMouseRelativeToFocusedCommandDefinition Instance => _instance ?? (_instance = new MoveMouseRelativeToFocusedCommandDefinition());

        public override string ID => "ComputerControl.MoveMouseRelativeToFocused";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Move mouse in window", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Move the mouse pointer to a position in the focused window.", "Computer Control Short Descriptions");

        /// <summary>
        /// Reuses the translated short description, so both texts read the same.
        /// </summary>
        public override string DisplayDescription => DisplayShortDescription;

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlIndirectMouse;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Uses its own window icon rather than the shared move icon. The language argument is
            // ignored.
            yield return "mouse_window.wmf";
        }

        private MoveMouseRelativeToFocusedCommandDefinition()
        {
        }
    }
}
