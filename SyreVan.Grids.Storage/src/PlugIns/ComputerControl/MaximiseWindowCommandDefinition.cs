/*
 * Describes the command that maximises the focused window. A single lazily created instance
 * returns its fixed ID, translated name and description, the ComputerControlWithTabletModeDisabled
 * requirement, the window category, a non-blocking execution type and one symbol file name.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MaximiseWindowCommandDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Null until Instance is first read; from then on Instance returns this same object.
        /// </summary>
        private static MaximiseWindowCommandDefinition _instance;
        public static MaximiseWindowCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new MaximiseWindowCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private MaximiseWindowCommandDefinition()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.MaximiseWindow";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Maximise window", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            // Reuses the full description, so both texts come from one translated sentence.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Maximise the window that currently has the focus.", "Computer Control Descriptions"); }
        }

        public override CommandRequirement Requirement
        {
            // Unlike close and minimise, which return ComputerControlGrid, maximise uses the
            // tablet-mode requirement.
            get { return CommandRequirement.ComputerControlWithTabletModeDisabled; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The parameters are not examined; every call returns the non-blocking type.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// Yields one symbol file name regardless of the language passed in.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_maximise.wmf";
        }
        #endregion
    }

}
