/*
 * Describes the command that moves the focused window from its current position. It inherits the x
 * and y integer parameters, their static accessors and the non-blocking execution type from
 * ScreenCoordinateCommandDefinitionBase, and adds only its ID, texts, requirement, category,
 * auto-repeat flag and symbol; one instance is created lazily through Instance.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MoveWindowByCommandDefinition : ScreenCoordinateCommandDefinitionBase
    {
        #region Singleton

        private static MoveWindowByCommandDefinition _instance;

        public static MoveWindowByCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new MoveWindowByCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Private, so Instance is the only way to obtain an object; the explicit base() call is
        /// the same as the implicit one.
        /// </summary>
        private MoveWindowByCommandDefinition()
            : base()
        {
        }


        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.MoveWindowBy";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Move window", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Move the currently focused window.", "Computer Control Short Descriptions"); }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Move the window that currently has the focus from its current position.", "Computer Control Descriptions"); }
        }

        /// <summary>
        /// Returns true, marking this command as valid for auto-repeat, as the height and width
        /// commands also do; the set-position command has no such override.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        public override CommandRequirement Requirement
        {
            get { return CommandRequirement.ComputerControlWithTabletModeDisabled; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }


        #endregion

        /// <summary>
        /// Shares this symbol file name with MoveWindowToCommandDefinition, so both commands show
        /// the same picture.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_move.wmf";
        }


    }
}
