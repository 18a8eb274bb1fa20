/*
 * Editor for the activation order command, exposing the order number and a flag for dimming the
 * cell before activation. Both values live directly in the command's parameters and are shown as a
 * combo box and a check box. The order list offers one value beyond the highest order already used
 * in the grid, so a later step can be chosen. Changing the order also refreshes the editing
 * overlay of each selected cell.
 */
using System.ComponentModel;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class ActivationOrderCommandParametersViewModel : ActivationCommandParametersViewModelBase
    {

        public override int Order
        {
            get
            {
                return ActivationOrderCommandDefinition.GetOrder(Command.Model.Parameters);
            }
            set
            {
                ActivationOrderCommandDefinition.SetOrder(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(Order));

                // Selected cells refresh their editing overlay to account for the change.
                foreach (var selectedCell in Command.EditingContext.GridEditor.SelectedCells)
                {
                    selectedCell.Content.RefreshEditingOverlay();
                }
            }
        }

        /// <summary>
        /// Marked as depending on Order, so the summary text follows the order value.
        /// </summary>
        [DependsOn(nameof(Order))]
        public override string Summary
        {
            get
            {
                return string.Format(T("Activation order '{0}'", "Grid Editor"), Order);
            }
        }

        public bool IsDeactivatedCellDimmed
        {
            get
            {
                return ActivationOrderCommandDefinition.GetDimCellBeforeActivation(Command.Model.Parameters);
            }
            set
            {
                ActivationOrderCommandDefinition.SetDimCellBeforeActivation(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(IsDeactivatedCellDimmed));
            }
        }

        public ActivationOrderCommandParametersViewModel(CommandViewModel command) : base(command)
        {
            // The combo box reads Order through a lambda, so it uses the overridden property
            // backed by the command parameters rather than the base auto-property.
            AddOrderComboBox(command, T("Activation order"));
            AddItem(new CheckBoxCommandParameterEditorViewModel(() => IsDeactivatedCellDimmed), T("Dim cell before activation"));
        }

        protected override int GetMaxOrderValue(CommandViewModel command)
        {
            // Example: a highest existing order of 3 gives options 1 to 4; with no order commands
            // the base returns 1, giving options 1 and 2.
            return base.GetMaxOrderValue(command) + 1;
        }


    }
}
