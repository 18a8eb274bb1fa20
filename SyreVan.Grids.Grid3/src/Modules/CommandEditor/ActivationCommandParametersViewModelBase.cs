/*
 * Base for command parameter editors that carry an activation order. It builds a combo box of
 * order numbers from 1 up to a maximum derived from the grid being edited. The maximum comes from
 * scanning every cell's commands for activation-order commands and taking the largest stored
 * order. Subclasses can override both the maximum and the Order property the combo box binds to.
 */
using System;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using ICellCommandsContentViewModel=SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands.ICellCommandsContentViewModel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor
{
    public abstract class ActivationCommandParametersViewModelBase : CommandParametersViewModel
    {
        protected ActivationCommandParametersViewModelBase(CommandViewModel command) : base(command)
        {
        }

        /// <summary>
        /// Value the order combo box reads and writes through a lambda; here it is a plain
        /// auto-property, and the shown subclass overrides it to use the command parameters.
        /// </summary>
        public virtual int Order { get; set; }

        protected void AddOrderComboBox(CommandViewModel command, string label)
        {
            var maxOrderValue = GetMaxOrderValue(command);

            // Options run from 1 to the maximum inclusive, so a maximum of 3 gives 1, 2, 3; a
            // maximum of 0 gives no options, and a negative one makes Enumerable.Range throw.
            var orderOptions = Enumerable.Range(1, maxOrderValue).Select(x => new NameValueViewModel<int>(x, string.Format("{0}", x))).ToObservableCollection();
            AddItem(new ComboBoxIntCommandParameterEditorViewModel(() => Order, orderOptions), label);
        }

        protected virtual int GetMaxOrderValue(CommandViewModel command)
        {
            // Cells whose command content has no model are skipped; commands are matched by
            // reference to the definition's singleton instance.
            var existingOrderSettingCommands = command.EditingContext.GridEditor.Grid.Cells.Select(x => x.Content.CommandsContent).Where(y => y.Model != null).SelectMany(w => w.Model.Where(i => i.CommandDefinition == ActivationOrderCommandDefinition.Instance)).ToList();

            if (!existingOrderSettingCommands.Any())
            {
                // With no activation-order commands in the grid, only order 1 is offered.
                return 1;
            }

            return existingOrderSettingCommands.Max(j => ActivationOrderCommandDefinition.GetOrder(j.Parameters));
        }


    }
}
