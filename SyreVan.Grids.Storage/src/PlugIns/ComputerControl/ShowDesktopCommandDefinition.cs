/*
 * Describes the command that minimises all windows to show the desktop. One lazily created
 * instance supplies a fixed ID, translated name and description, the
 * ComputerControlWithTabletModeDisabled requirement, the window category, a non-blocking execution
 * type and one symbol file name; no window is touched here.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class ShowDesktopCommandDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Stays null until Instance is first read, which creates and stores the only object.
        /// </summary>
        private static ShowDesktopCommandDefinition _instance;
        public static ShowDesktopCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new ShowDesktopCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private ShowDesktopCommandDefinition()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.ShowDesktop";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Show desktop", "Computer Control"); }
        }

        /// <summary>
        /// Reuses the full description, so short and long texts are the same translated sentence.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Minimise all windows to show the desktop.", "Computer Control Descriptions"); }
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

        /// <summary>
        /// Ignores the parameters and returns the non-blocking type every time.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// Yields one symbol file name, whatever language is passed.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "show_desktop.wmf";
        }

        #endregion
    }
}
