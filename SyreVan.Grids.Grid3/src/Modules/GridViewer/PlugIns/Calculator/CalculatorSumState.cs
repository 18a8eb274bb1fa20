/*
 * Holds the calculator's values as plain settable properties: state, two operands, stored and
 * pending operators, display value and text, and the error flag.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator.States;
using SyreVan.Grids.Storage.PlugIns.Calculator.WorkspaceCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator {
    public class CalculatorSumState {
        public CalculatorStates State { get; set; }

        public double OperandA { get; set; }

        public double OperandB { get; set; }

        public CalculatorOperations StoredOperator { get; set; }

        public CalculatorOperations PendingOperator { get; set; }

        public double DisplayValue { get; set; }

        public string DisplayString { get; set; }

        public bool IsError { get; set; }

        /// <summary>
        /// Only the display and error flag are set; State, the operands and the operators keep
        /// their type defaults.
        /// </summary>
        public CalculatorSumState() {
            this.DisplayValue = 0;
            this.DisplayString = "0";
            this.IsError = false;
        }
    }
}
