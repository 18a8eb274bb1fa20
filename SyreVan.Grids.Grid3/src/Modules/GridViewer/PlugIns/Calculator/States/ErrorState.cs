namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator.States {
    internal class ErrorState : CalculatorState {
        internal ErrorState(CalculatorCore calculator)
            : base(calculator) {
        }

        protected override void OnDigit(int digit) {
            /* This is a Do Nothing state */
        }

        protected override void OnOperation(CalculatorOperations operation) {
            /* This is a Do Nothing state */
        }

        protected override void OnEquals() {
            /* This is a Do Nothing state */
        }

        protected override void OnDecimal() {
            /* This is a Do Nothing state */
        }

        protected override void OnBackspace() {
            /* This is a Do Nothing state */
        }
    }
}
