/*
 * Describes the command that closes the focused window. A single lazily created instance returns a
 * fixed ID, translated name and descriptions, the ComputerControlGrid requirement, the window
 * category, a non-blocking execution type and one symbol file name; nothing here acts on a window
 * itself.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class CloseWindowCommandDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Stays null until Instance is first read, which then creates and keeps the one object
        /// that the private constructor allows.
        /// </summary>
        private static CloseWindowCommandDefinition _instance;

        public static CloseWindowCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new CloseWindowCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private CloseWindowCommandDefinition()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.CloseWindow";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Close window", "Computer Control"); }
        }

        /// <summary>
        /// Returns the full description, so the short and long texts are the same translated
        /// sentence and change together.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Close the window that currently has the focus.", "Computer Control Descriptions"); }
        }

        public override CommandRequirement Requirement
        {
            get { return CommandRequirement.ComputerControlGrid; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ignores its argument and returns the same non-blocking execution type on every call.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// Yields a single symbol file name whatever language is passed.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "cross.wmf";
        }

        #endregion
    }

}
