/*
 * Describes the command that sets the position of the focused window. Like
 * MoveWindowByCommandDefinition it takes the x and y integer parameters and the non-blocking
 * execution type from ScreenCoordinateCommandDefinitionBase, differing in ID, texts, requirement
 * and the lack of an auto-repeat override; one instance is created lazily through Instance.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MoveWindowToCommandDefinition : ScreenCoordinateCommandDefinitionBase
    {
        #region Singleton

        private static MoveWindowToCommandDefinition _instance;

        public static MoveWindowToCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new MoveWindowToCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Private, so objects come only from Instance.
        /// </summary>
        private MoveWindowToCommandDefinition()
            : base()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.MoveWindowTo";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Set window position", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Set the position of the currently focused window.", "Computer Control Short Descriptions"); }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Set the position of the window that currently has the focus.", "Computer Control Descriptions"); }
        }

        /// <summary>
        /// Uses ComputerControlGrid, whereas the move-by command uses
        /// ComputerControlWithTabletModeDisabled.
        /// </summary>
        public override CommandRequirement Requirement
        {
            get { return CommandRequirement.ComputerControlGrid; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }
        #endregion

        /// <summary>
        /// Same symbol file as the move-by command.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_move.wmf";
        }
    }
}
