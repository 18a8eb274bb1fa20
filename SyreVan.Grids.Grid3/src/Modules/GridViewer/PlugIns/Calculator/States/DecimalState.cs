/*
 * DecimalState follows the typing of a separator. A digit is appended within the length limit and
 * moves on to AccumulationState. A further separator is ignored. Backspace removes the whole
 * separator, however many characters long, and returns to AccumulationState, so "12." becomes
 * "12".
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator.States {
    internal class DecimalState : CalculatorState {
        internal DecimalState(CalculatorCore calculator)
            : base(calculator) {
        }

        protected override void OnDigit(int digit) {
            if (!this.IsDisplayMaxLength) {
                this.Calculator.Display = this.Calculator.Display + digit.ToString();
                this.Calculator.State = CalculatorStates.AccumulationState;
            }
        }

        protected override void OnDecimal() {
            /* This is a Do Nothing state */
        }

        protected override void OnBackspace() {
            this.Calculator.Display = this.Calculator.Display.Substring(0, this.Calculator.Display.Length - this.Calculator.NumberFormatInfo.NumberDecimalSeparator.Length);
            this.Calculator.State = CalculatorStates.AccumulationState;
        }
    }
}
