/*
 * Describes the command that minimises the focused window. One lazily created instance returns its
 * fixed ID, translated name and description, the ComputerControlGrid requirement, the window
 * category, a non-blocking execution type and a single symbol file name.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MinimiseWindowCommandDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Empty until Instance is first read, which creates and stores the only object.
        /// </summary>
        private static MinimiseWindowCommandDefinition _instance;
        public static MinimiseWindowCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new MinimiseWindowCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private MinimiseWindowCommandDefinition()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.MinimiseWindow";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Minimise window", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            // Returns the full description, so the short and long texts always match.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Minimise the window that currently has the focus.", "Computer Control Descriptions"); }
        }

        public override CommandRequirement Requirement
        {
            // Uses ComputerControlGrid, as close does, rather than the WithTabletModeDisabled
            // value used by maximise and restore.
            get { return CommandRequirement.ComputerControlGrid; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the non-blocking type without looking at the parameters.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// One symbol file name, used for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_minimise.wmf";
        }

        #endregion
    }
}
