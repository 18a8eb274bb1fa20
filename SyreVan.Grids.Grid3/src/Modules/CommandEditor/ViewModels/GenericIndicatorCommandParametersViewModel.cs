/*
 * Base for indicator commands. It reads and writes the indicator-enabled flag in the command
 * parameters. A checkbox for that flag is added only when the command list belongs to an owner
 * other than an auto-repeat command, a grid or a switch.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class GenericIndicatorCommandParametersViewModel : CommandParametersViewModel
    { 
        /// <summary>
        /// Stays null when the constructor skips the checkbox.
        /// </summary>
        protected readonly CommandParameterViewModel _indicatorEnabledEditor;

        public bool IsIndicatorEnabled
        {
            get
            {
                return IndicatorCommandDefinition.GetIndicatorEnabled(Command.Model.Parameters);
            }
            set
            {
                IndicatorCommandDefinition.SetIndicatorEnabled(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(IsIndicatorEnabled));
            }
        }

        public string IndicatorDescription
        {
            get
            {
                // The cast throws InvalidCastException if the command's definition is not an
                // IndicatorCommandDefinition.
                return ((IndicatorCommandDefinition)Command.Model.CommandDefinition).DisplayIndicatorDescription;
            }
        }

        public GenericIndicatorCommandParametersViewModel(CommandViewModel command)
            : base (command)
        {
            // Commands owned by an auto-repeat command, a grid or a switch get no indicator
            // checkbox. The description text is read only when the checkbox is built.
            if (command.EditingContext.CommandListOwner != CommandListOwners.AutoRepeatCommand
                && command.EditingContext.CommandListOwner != CommandListOwners.Grid
                && command.EditingContext.CommandListOwner != CommandListOwners.Switch)
            {
                _indicatorEnabledEditor = AddItem(new CheckBoxCommandParameterEditorViewModel(() => IsIndicatorEnabled), IndicatorDescription);
            }
        }
    }
}
