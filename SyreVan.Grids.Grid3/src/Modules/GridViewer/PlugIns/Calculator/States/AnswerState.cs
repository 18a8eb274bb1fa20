/*
 * AnswerState is the state after an operator press, after equals, or after clear. Its rules differ
 * from the base rules. An operator pressed while one is still pending replaces it; for example, 2
 * + then × leaves multiply pending. A digit replaces the display instead of appending to it.
 * Equals does nothing unless an operator is pending, and backspace is ignored.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator.States {
    internal class AnswerState : CalculatorState {
        internal AnswerState(CalculatorCore calculator)
            : base(calculator) {
        }

        protected override void OnOperation(CalculatorOperations operation) {
            if (this.Calculator.PendingOperator != CalculatorOperations.None) {
                this.Calculator.PendingOperator = operation;
                this.Calculator.StoredOperator = operation;
            } else {
                base.OnOperation(operation);
            }
        }

        protected override void OnDigit(int digit) {
            this.Calculator.Display = digit.ToString();

            // With no pending operator, the previous answer is being discarded, so the stored
            // operands and operator are cleared as well.
            if (this.Calculator.PendingOperator == CalculatorOperations.None) {
                this.Calculator.StoredOperandAValue = double.NaN;
                this.Calculator.StoredOperandBValue = double.NaN;
                this.Calculator.StoredOperator = CalculatorOperations.None;
            }

            // A 0 keeps this state, so the next digit again replaces the display: pressing 0 and
            // then 5 shows "5", not "05".
            if (digit != 0) {
                this.Calculator.State = CalculatorStates.AccumulationState;
            }
        }

        protected override void OnDecimal() {
            // A leading "0" is written before the culture's separator, for example "0." or "0,".
            this.Calculator.Display = "0" + this.Calculator.NumberFormatInfo.NumberDecimalSeparator;

            if (this.Calculator.PendingOperator == CalculatorOperations.None) {
                this.Calculator.StoredOperandAValue = double.NaN;
                this.Calculator.StoredOperandBValue = double.NaN;
                this.Calculator.StoredOperator = CalculatorOperations.None;
            }

            this.Calculator.State = CalculatorStates.DecimalState;
        }

        protected override void OnEquals() {
            if (this.Calculator.PendingOperator != CalculatorOperations.None) {
                base.OnEquals();
            }
        }

        protected override void OnBackspace() {
            /* This is a Do Nothing state */
        }
    }
}
