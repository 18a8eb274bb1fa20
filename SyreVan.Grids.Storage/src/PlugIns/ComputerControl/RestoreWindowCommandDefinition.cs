/*
 * Describes the command that restores the focused window so it is neither maximised nor minimised.
 * A single lazily created instance returns a fixed ID, translated name and separate short and long
 * descriptions, the ComputerControlWithTabletModeDisabled requirement, the window category, a
 * non-blocking execution type and one symbol file name.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class RestoreWindowCommandDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Null until Instance is first read, which then creates and keeps the one object.
        /// </summary>
        private static RestoreWindowCommandDefinition _instance;
        public static RestoreWindowCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new RestoreWindowCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private RestoreWindowCommandDefinition()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.RestoreWindow";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Restore window", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            // Unlike close, maximise and minimise, this command has its own short text rather than
            // reusing DisplayDescription.
            get { return StringTranslator.T("Restore the currently focused window.", "Computer Control Short Descriptions"); }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Restore the window that currently has the focus so that it is neither maximised nor minimised.", "Computer Control Descriptions"); }
        }

        public override CommandRequirement Requirement
        {
            // Matches maximise and show desktop in using the tablet-mode requirement.
            get { return CommandRequirement.ComputerControlWithTabletModeDisabled; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the non-blocking type for any parameters.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        #endregion

        /// <summary>
        /// Yields a single symbol file name regardless of language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_restore.wmf";
        }
    }

}
