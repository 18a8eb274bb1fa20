/*
 * Serves as the shared base of the dwell commands. It fixes their requirement, category, execution
 * type, indicator group and three toggle actions. It builds each full description from the
 * subclass's short description.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public abstract class MouseDwellCommandDefinitionBase : ToggleCommandDefinition
    {
        /// <summary>
        /// Translated once when the type is initialized, unlike the properties, which call the
        /// translator on every read.
        /// </summary>
        internal static string MouseDwellCommandDescription = StringTranslator.T("This dwell action will take place next time you click using dwell or zoom-to-click for Computer Control.", "Computer Control Descriptions");

        /// <summary>
        /// For example, the cancel command produces "Cancel the dwell action.", then a blank line,
        /// then this shared sentence.
        /// </summary>
        public override string DisplayDescription => DisplayShortDescription + "\n\n" + MouseDwellCommandDescription;

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        /// <summary>
        /// Temporary, On and Toggle in that order, and subclasses may replace the list, as the
        /// cancel command does.
        /// </summary>
        public override IEnumerable<ToggleAction> AvailableToggleActions
        {
            get
            {
                yield return ToggleAction.Temporary;
                yield return ToggleAction.On;
                yield return ToggleAction.Toggle;
            }
        }

        public override CommandCategory Category => CommandCategories.ComputerControlDirectMouse;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// One shared object for all dwell commands, so they fall into one indicator group.
        /// </summary>
        public override object IndicatorGroup
        {
            get
            {
                return SelectMouseClickOnDwellIndicatorGroup.Instance;
            }
        }
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when selected.", "Computer Control Short Descriptions");
    }
}
