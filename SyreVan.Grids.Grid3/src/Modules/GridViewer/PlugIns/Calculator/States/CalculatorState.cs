/*
 * Base of the calculator's state pattern, with default behaviour for appending digits. Each public
 * entry point (Digit, Operation, Equals, Decimal, Clear, Backspace) calls a virtual On hook, and
 * subclasses override these hooks. All values live on the shared CalculatorCore. A state moves to
 * another by setting Calculator.State to an enum value, not by returning an object.
 */
using System;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator.States {
    internal class CalculatorState {
        private CalculatorCore _calculator = null;

        internal CalculatorState(CalculatorCore calculator) {
            if (calculator == null) {
                throw new ArgumentNullException();
            }

            this._calculator = calculator;
        }

        internal void Digit(int digit) {
            // Only single digits 0 to 9 are accepted; anything else throws before the hook runs.
            if (digit < 0 || digit > 9) {
                throw new ArgumentOutOfRangeException();
            }

            this.OnDigit(digit);
        }

        protected virtual void OnDigit(int digit) {
            // A digit is appended only while the display holds fewer digits than DisplayLength.
            if (!this.IsDisplayMaxLength) {
                this.Calculator.Display = this.Calculator.Display + digit.ToString();
            }
        }

        internal void Operation(CalculatorOperations operation) {
            this.OnOperation(operation);
        }

        protected virtual void OnOperation(CalculatorOperations operation) {
            // None is not a real operation and is rejected.
            if (operation == CalculatorOperations.None) {
                throw new ArgumentOutOfRangeException();
            }

            // A pending operator is evaluated first, so 2 + 3 × works out 5 before storing ×.
            if (this.Calculator.PendingOperator != CalculatorOperations.None) {
                this.OnEquals();
            }

            // If that evaluation failed, IsError is set and nothing is stored. Otherwise, with
            // display 5 and Add, A becomes 5, Add is pending, and the display resets to "0".
            if (this.Calculator.IsError == false) {
                this.Calculator.StoredOperandAValue = this._calculator.DisplayValue;
                this.Calculator.StoredOperator = operation;
                this.Calculator.StoredOperandBValue = double.NaN;
                this.Calculator.Display = "0";
                this.Calculator.PendingOperator = operation;
                this.Calculator.State = CalculatorStates.AnswerState;
            }
        }

        internal void Equals() {
            this.OnEquals();
        }

        protected virtual void OnEquals() {
            // a is the stored left operand and b is the value now shown; with no pending operator
            // the result is just b. For example, a 2, b 3 and Add give 5.
            double a = this.Calculator.StoredOperandAValue;
            double b = this.Calculator.DisplayValue;
            double c = 0;

            switch (this.Calculator.PendingOperator) {
                case CalculatorOperations.None:
                    c = b;
                    break;
                case CalculatorOperations.Add:
                    c = a + b;
                    break;
                case CalculatorOperations.Subtract:
                    c = a - b;
                    break;
                case CalculatorOperations.Multiply:
                    c = a * b;
                    break;
                case CalculatorOperations.Divide:
                    c = a / b;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // Dividing by zero gives infinity, or NaN for 0 / 0, and either sends the calculator
            // to the error state without changing the stored values.
            if (double.IsInfinity(c) || double.IsNaN(c)) {
                this.Calculator.State = CalculatorStates.ErrorState;
                this.Calculator.IsError = true;
                return;
            }

            // Only the integer part is checked against DisplayLength, and a minus sign counts
            // toward it. With length 10, a result of 12345678901 is 11 characters and is an error,
            // while -5 is "-5", two characters.
            string s = Math.Floor(c).ToString();
            if (s.Length > this.Calculator.DisplayLength) {
                this.Calculator.State = CalculatorStates.ErrorState;
                this.Calculator.IsError = true;
                return;
            }

            // The last calculation stays recorded as A, the operator and B, and the pending
            // operator is cleared, so a later digit in AnswerState starts a fresh number.
            this.Calculator.StoredOperandAValue = a;
            this.Calculator.StoredOperator = this.Calculator.PendingOperator;
            this.Calculator.StoredOperandBValue = b;
            this.Calculator.PendingOperator = CalculatorOperations.None;
            this.Calculator.DisplayValue = c;
            this.Calculator.State = CalculatorStates.AnswerState;
        }

        internal void Decimal() {
            this.OnDecimal();
        }

        protected virtual void OnDecimal() {
            // The separator comes from NumberFormatInfo, so it depends on the culture. A second
            // press is ignored once one is present.
            if (this.Calculator.Display.Contains(this.Calculator.NumberFormatInfo.NumberDecimalSeparator)) {
                return;
            }

            this.Calculator.Display = this.Calculator.Display + this.Calculator.NumberFormatInfo.NumberDecimalSeparator;
            this.Calculator.State = CalculatorStates.DecimalState;
        }

        public void Clear() {
            this.OnClear();
        }

        protected virtual void OnClear() {
            // Resets every value, including the error flag. ErrorState does not override this
            // hook, so clear is the one input that leaves the error state.
            this._calculator.StoredOperandAValue = double.NaN;
            this._calculator.StoredOperator = CalculatorOperations.None;
            this._calculator.StoredOperandBValue = double.NaN;
            this._calculator.PendingOperator = CalculatorOperations.None;
            this._calculator.Display = "0";
            this._calculator.IsError = false;
            this._calculator.State = CalculatorStates.AnswerState;
        }

        public void Backspace() {
            this.OnBackspace();
        }

        protected virtual void OnBackspace() {
            // Drops the last character: "12.5" becomes "12." and moves to DecimalState, while "7"
            // empties to "0" and returns to AnswerState.
            string s = this.Calculator.Display.Substring(0, this.Calculator.Display.Length - 1);
            if (s.Length == 0) {
                s = "0";
                this._calculator.State = CalculatorStates.AnswerState;
            }

            if (s.EndsWith(this._calculator.NumberFormatInfo.NumberDecimalSeparator)) {
                this._calculator.State = CalculatorStates.DecimalState;
            }

            this.Calculator.Display = s;
        }

        protected CalculatorCore Calculator => this._calculator;

        protected bool IsDisplayMaxLength {
            get {
                if (this._calculator.IsError) {
                    throw new InvalidOperationException();
                }

                // Counts only digit characters, so a separator or sign does not count: "-12.34"
                // counts as 4. Reading this while in error throws.
                return _calculator.Display.ToCharArray().Where(c => char.IsDigit(c)).Count() >= this._calculator.DisplayLength;
            }
        }

        protected bool IsDecimal {
            get {
                if (this._calculator.IsError) {
                    throw new InvalidOperationException();
                }

                // Reading this while in error throws as well.
                return this._calculator.Display.Contains(this._calculator.NumberFormatInfo.NumberDecimalSeparator);
            }
        }
    }
}
