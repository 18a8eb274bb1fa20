/*
 * Drives a step-by-step sequence of cells on the viewer's grid. Cells with activation-order
 * commands are shown when their order number is current and hidden or dimmed otherwise, and cells
 * with single-activation commands can be switched out one at a time. ResetActivationCells and
 * command batches run three passes in order: disable, advance, then enable.
 * ActivateNextCellInOrder moves the shared ActivationOrder to the next order found on the grid.
 * GetCellsWithCommands supplies the cells for every pass, and a cell's SingleActivation flag keeps
 * the batch passes off it until ResetSingleActivationCells clears it.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning
{
    public class InteractiveLearningPlugIn : BrowserAnimationPlugInBase
    {
        /// <summary>
        /// Cell whose command last advanced the order. A second trigger from the same cell is
        /// ignored until EnableCellAfterCommandBatchExecution clears this.
        /// </summary>
        private CellViewModelBase _executedActivationOrderCell;

        /// <summary>
        /// Current step number, compared against each activation-order command's order. It is zero
        /// after a grid change.
        /// </summary>
        public int ActivationOrder { get; set; }

        public InteractiveLearningPlugIn(
            InteractiveLearningPlugInDefinition definition,
            GridViewer gridViewer,
            string schemeName)
            : base(definition, gridViewer, schemeName)
        {
        }

        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            base.OnGridChanged(gridChangedEventArgs);

            // Must run before ResetSingleActivationCells, which compares cell orders against the
            // ActivationOrder set here.
            ResetActivationCells(0);
            ResetSingleActivationCells();
        }

        /// <summary>
        /// Runs the same disable, advance, enable passes as a command batch, but with no triggering
        /// cell. With orders 1 and 2 on the grid and order 0, both cells are hidden or dimmed,
        /// ActivationOrder moves to 1, and then the order-1 cell is set to Auto.
        /// </summary>
        public void ResetActivationCells(int order)
        {
            ActivationOrder = order;
            DisableCellDuringCommandBatchExecution();
            ActivateNextCellInOrder(ActivationOrder, null);
            EnableCellAfterCommandBatchExecution();
        }

        public void ActivateNextCellInOrder(int currentOrder, CommandExecutionContext context)
        {
            // Only a caller holding the current order can advance it, so a stale or repeated
            // request does nothing.
            if (ActivationOrder != currentOrder
                || (context != null && ReferenceEquals(_executedActivationOrderCell, context.CommandTrigger as CellViewModelBase)))
            {
                return;
            }

            Dictionary<CellViewModelBase, IEnumerable<Command>> activationCells = GetCellsWithCommands(
                ActivationOrderCommandDefinition.Instance);

            // Only commands on cells whose stored model visibility is Auto count. Sorting before
            // SkipWhile drops every order at or below currentOrder, so orders 1, 3, 3, 5 with
            // currentOrder 1 leave 3, 3, 5.
            List<Command> sortedCells = activationCells
                .Where(c => c.Key.Model.Visibility == CellVisibility.Auto)
                .SelectMany(x => x.Value)
                .OrderBy(x => ActivationOrderCommandDefinition.GetOrder(x.Parameters))
                .SkipWhile(x => ActivationOrderCommandDefinition.GetOrder(x.Parameters) <= currentOrder)
                .ToList();

            // Keeps the group sharing the lowest remaining order, here the two 3s. First is only
            // reached when the list has an element.
            List<Command> commands = sortedCells
                .TakeWhile(x => ActivationOrderCommandDefinition.GetOrder(x.Parameters)
                    == ActivationOrderCommandDefinition.GetOrder(sortedCells.First().Parameters))
                .ToList();

            if (commands.FirstOrDefault() != null)
            {
                ActivationOrder = ActivationOrderCommandDefinition.GetOrder(commands.First().Parameters);
            }
            else
            {
                // With no later order on the grid the counter still moves one past, so after 5 it
                // becomes 6.
                ActivationOrder += 1;
            }

            // Null when called from ResetActivationCells.
            _executedActivationOrderCell = context?.CommandTrigger as CellViewModelBase;
        }

        /// <summary>
        /// Runs before the order is advanced and applies to every activation-order cell except
        /// those marked SingleActivation.
        /// </summary>
        public void DisableCellDuringCommandBatchExecution()
        {
            Dictionary<CellViewModelBase, IEnumerable<Command>> activationCells = GetCellsWithCommands(
                ActivationOrderCommandDefinition.Instance);

            foreach (KeyValuePair<CellViewModelBase, IEnumerable<Command>> cell in activationCells)
            {
                CellViewModelBase viewModel = cell.Key;

                if (viewModel.SingleActivation)
                {
                    continue;
                }

                List<Command> commands = cell.Value
                    .Where(i => ReferenceEquals(i.CommandDefinition, ActivationOrderCommandDefinition.Instance))
                    .ToList();

                DeactivateActivationOrderCell(commands, viewModel);
            }
        }

        /// <summary>
        /// Judges cells by the ActivationOrder in effect at the call, which in a batch is the order
        /// before it advances.
        /// </summary>
        private void DeactivateActivationOrderCell(List<Command> commands, CellViewModelBase cellViewModelBase)
        {
            // Hide cell while execution
            if (commands.Any(p => ActivationOrderCommandDefinition.GetDimCellBeforeActivation(p.Parameters)))
            {
                cellViewModelBase.CellVisibility = CellVisibility.Hidden;
                return;
            }

            // Keep cell highlighted
            if (commands.Any(p => ActivationOrderCommandDefinition.GetOrder(p.Parameters) <= ActivationOrder))
            {
                cellViewModelBase.CellVisibility = CellVisibility.Hidden;
                return;
            }

            // Dim cell while execution
            cellViewModelBase.CellVisibility = CellVisibility.Dimmed;
        }

        /// <summary>
        /// Runs after the advance. Only cells holding a command whose order equals the new
        /// ActivationOrder become Auto; the others keep the state set by
        /// DisableCellDuringCommandBatchExecution. Clearing the last trigger lets the same cell
        /// advance the next step.
        /// </summary>
        public void EnableCellAfterCommandBatchExecution()
        {
            Dictionary<CellViewModelBase, IEnumerable<Command>> activationCells = GetCellsWithCommands(
                ActivationOrderCommandDefinition.Instance);

            foreach (KeyValuePair<CellViewModelBase, IEnumerable<Command>> cell in activationCells
                .Where(c => c.Value.Any(x => (ActivationOrderCommandDefinition.GetOrder(x.Parameters) == ActivationOrder))))
            {
                CellViewModelBase cellViewModelBase = cell.Key;

                if (cellViewModelBase.SingleActivation)
                {
                    continue;
                }

                cellViewModelBase.CellVisibility = CellVisibility.Auto;
            }

            _executedActivationOrderCell = null;
        }

        /// <summary>
        /// Clears every single-activation mark. A cell that also has activation-order commands,
        /// none of them at the current order, goes back through the hide or dim rules; any other
        /// cell returns to Auto.
        /// </summary>
        public void ResetSingleActivationCells()
        {
            Dictionary<CellViewModelBase, IEnumerable<Command>> singleActivationCells = GetCellsWithCommands(
                SingleActivationCommandDefinition.Instance);

            foreach (KeyValuePair<CellViewModelBase, IEnumerable<Command>> cell in singleActivationCells)
            {
                var commandActive = true;

                // Reads the cell content's full command list, because the collected commands hold
                // only single-activation ones.
                List<Command> commands = cell.Key.Content.CommandsContent.Model
                    .Where(i => ReferenceEquals(i.CommandDefinition, ActivationOrderCommandDefinition.Instance))
                    .ToList();

                if (commands.Any() && commands.All(p => ActivationOrderCommandDefinition.GetOrder(p.Parameters) != ActivationOrder))
                {
                    DeactivateActivationOrderCell(commands, cell.Key);
                    commandActive = false;
                }

                if (commandActive)
                {
                    cell.Key.CellVisibility = CellVisibility.Auto;
                }

                cell.Key.SingleActivation = false;
            }
        }

        /// <summary>
        /// Triggers other than a CellViewModel are ignored. The flag set at the end makes the batch
        /// passes skip this cell until ResetSingleActivationCells runs.
        /// </summary>
        public void SetSingleActivation(CommandExecutionContext context)
        {
            if (context.CommandTrigger is CellViewModel viewModel)
            {
                // Hide DeactivatedCell
                if (viewModel.Content.CommandsContent.Model
                    .Where(i => ReferenceEquals(i.CommandDefinition, SingleActivationCommandDefinition.Instance))
                    .Any(p => SingleActivationCommandDefinition.GetDeactivatedCellDimmed(p.Parameters)))
                {
                    viewModel.CellVisibility = CellVisibility.Hidden;
                }
                // Highlight cell
                else if (viewModel.Content.CommandsContent.Model
                    .Where(i => ReferenceEquals(i.CommandDefinition, ActivationOrderCommandDefinition.Instance))
                    .Any(p => ActivationOrderCommandDefinition.GetOrder(p.Parameters) <= ActivationOrder))
                {
                    viewModel.CellVisibility = CellVisibility.Hidden;
                }
                // Dim cell
                else
                {
                    viewModel.CellVisibility = CellVisibility.Dimmed;
                }

                viewModel.SingleActivation = true;
            }
        }

        /// <summary>Retrieves all cells on the grid that contain the commands specified</summary>
        /// <param name="commandDefinitions">List of commands to retrieve</param>
        public Dictionary<CellViewModelBase, IEnumerable<Command>> GetCellsWithCommands(params CommandDefinition[] commandDefinitions)
        {
            // Cells with no content or no commands give null and are skipped, as are cells with no
            // matching command. Matching compares definition instances by reference.
            var buttonsWithCommands = new Dictionary<CellViewModelBase, IEnumerable<Command>>();

            foreach (CellViewModelBase item in GridViewer.Grid.Cells)
            {
                List<Command> commands = item.Model.Content?.Commands?
                    .Where(i => commandDefinitions.Any(j => ReferenceEquals(i.CommandDefinition, j)))
                    .ToList();

                if (commands is { } && commands.Any())
                {
                    buttonsWithCommands.Add(item, commands);
                }
            }

            return buttonsWithCommands;
        }
    }
}
