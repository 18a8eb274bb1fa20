/*
 * Describes the computer-control command that moves the focused window to the next screen. It
 * supplies the command's fixed identifier, its translated names and descriptions, its requirement
 * and category, how it runs, and the symbol file it shows. A single shared instance is reached
 * through Instance, because the constructor is private.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MoveWindowToNextScreenCommandDefinition : CommandDefinition
    {
        #region Singleton

        private static MoveWindowToNextScreenCommandDefinition _instance;

        public static MoveWindowToNextScreenCommandDefinition Instance
        {
            // The object is created on the first read and kept in _instance, so later reads return
            // that same object.
            get { return _instance ?? (_instance = new MoveWindowToNextScreenCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private MoveWindowToNextScreenCommandDefinition()
            : base()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.MoveWindowToNextScreen";
            }
        }

        public override string DisplayName
        {
            // Each read calls the translator again, so the text follows the translation in effect
            // at that moment.
            get { return StringTranslator.T("Window to next screen", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Move the currently focused window to the next screen.", "Computer Control Short Descriptions"); }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Move the window that currently has the focus to the next screen.  This is for computers with more than one screen.", "Computer Control Descriptions"); }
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

        #region Methods

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The parameters are not consulted; every activation gets the same execution type.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        #endregion

        /// <summary>
        /// The symbol is the same for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_to_screen.wmf";
        }
    }

}
