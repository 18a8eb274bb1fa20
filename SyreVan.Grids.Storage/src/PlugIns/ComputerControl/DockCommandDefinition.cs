/*
 * Describes the command that docks the focused window alongside this application. One lazily
 * created instance returns a fixed ID, translated texts, the ComputerControlWithTabletModeDisabled
 * requirement, the window category, a non-blocking execution type and one symbol name; only values
 * are supplied and no window is moved here.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class DockCommandDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Created on the first read of Instance and reused by every later read.
        /// </summary>
        private static DockCommandDefinition _instance;

        public static DockCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new DockCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private DockCommandDefinition()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.Dock";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Dock", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            // The translated template must keep its {0} placeholder, which string.Format fills
            // with PlatformUtility.AppName; a translation holding {1} or higher would make Format
            // throw a FormatException.
            get { return string.Format(StringTranslator.T("Position the currently focused window alongside {0}", "Computer Control Short Descriptions"), PlatformUtility.AppName); }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Dock the window that currently has the focus to the largest space on the screen.", "Computer Control Descriptions"); }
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
        /// Gives the same execution type for any parameters, including null.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        #endregion

        /// <summary>
        /// One symbol file, the same for every language argument.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "dock-1.wmf";
        }
    }

}
