/*
 * Runs a calculator as a state machine and exposes its display and pending sum as bindable
 * properties. All data lives in one CalculatorSumState record: current state, two operands, stored
 * and pending operators, the display value and string, and the error flag. Each public operation
 * checks its argument and forwards to the handler object registered for the current State. Each
 * handler is built with this core. Numbers are shown with up to DisplayLength significant digits
 * in NumberFormatInfo's culture, and setters raise change notifications for Display, IsError and
 * PendingSumText.
 */
using System;
using System.Globalization;
using System.Text;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator.States;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator {
	public class CalculatorCore : ViewModelBase {
		#region Variable Declarations

		/// <summary>
		/// Holding everything in one record lets SumState replace the whole calculation at once.
		/// </summary>
		private CalculatorSumState _sumState;
		/// <summary>
		/// One handler per state, each given this core. AccumulationState uses the base
		/// CalculatorState class.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<CalculatorStates,CalculatorState> _states;
		private NumberFormatInfo _numberFormatInfo;

		#endregion

		#region Constructors

		public CalculatorCore() {
			this._states = new System.Collections.Generic.Dictionary<CalculatorStates,CalculatorState>();
			this._states.Add(CalculatorStates.AccumulationState, new CalculatorState(this));
			this._states.Add(CalculatorStates.DecimalState, new DecimalState(this));
			this._states.Add(CalculatorStates.ErrorState, new ErrorState(this));
			this._states.Add(CalculatorStates.AnswerState, new AnswerState(this));

			// The calculator starts in AnswerState. NaN operands mean "no operand", so
			// StoredOperandA and StoredOperandB read as empty and PendingSumText stays empty.
			this._sumState = new CalculatorSumState() {
				State = CalculatorStates.AnswerState,
				OperandA = double.NaN,
				OperandB = double.NaN,
				PendingOperator = CalculatorOperations.None,
				StoredOperator = CalculatorOperations.None,
				};
			}

		#endregion

		#region Properties

		internal CalculatorStates State {
			get { return _sumState.State; }
			set { _sumState.State = value; }
		}

		/// <summary>
		/// Replacing the record raises Display and PendingSumText notifications but not IsError.
		/// </summary>
		internal CalculatorSumState SumState {
			get { return _sumState; }
			set {
				this._sumState = value;
				NotifyOfPropertyChange("Display");
				NotifyOfPropertyChange("PendingSumText");
				}
			}

		/// <summary>
		/// Uses the "G8" format. With '.' as separator, 1/3 gives "0.33333333" and 123456789 gives
		/// "1.2345679E+08".
		/// </summary>
		private string FormatNumberForDisplay(double value) {
			string format = "G" + this.DisplayLength;
			return string.Format(this.NumberFormatInfo, "{0:" + format + "}", value);
			}

		internal double DisplayValue {
			get { return this._sumState.DisplayValue; }
			// Setting Display re-parses the formatted string, so the stored value is rounded to
			// the shown digits: 1/3 is kept as 0.33333333.
			set {
				this._sumState.DisplayValue = value;
				this.Display = FormatNumberForDisplay(this._sumState.DisplayValue);
				}
			}

		[DependsOn("IsError")]
		public string Display {
			get {
				// While IsError is set this returns an empty string, whatever DisplayString holds.
				return this.IsError ? string.Empty : this._sumState.DisplayString;
				}
			// double.Parse throws FormatException if the string is not a number in
			// NumberFormatInfo's culture, and ArgumentNullException on null.
			set {
				this._sumState.DisplayString = value;
				this._sumState.DisplayValue = double.Parse(value, this.NumberFormatInfo);
				NotifyOfPropertyChange("Display");
				}
			}

		[DependsOn("Display")]
		public string CalculatorText {
			// In error this shows the translated word "Error" instead of the empty Display.
			get {
				return this.IsError
				       	? Translation.StringTranslator.T("Error", "Calculator")
				       	: Display;
				}
			}

		public bool IsError {
			get { return this._sumState.IsError; }
			set {
				// Notifies only on a real change.
				if (this._sumState.IsError != value) {
					this._sumState.IsError = value;
					NotifyOfPropertyChange("IsError");
					}
				}
			}

		/// <summary>
		/// With OperandA 12, Add and no OperandB this gives "12 +". Adding OperandB 3 gives "12 + 3
		/// =". It is empty when in error, when OperandA is NaN, or when StoredOperator is None.
		/// </summary>
		public string PendingSumText {
			get {
				StringBuilder builder = new StringBuilder();
				if (!this.IsError && !string.IsNullOrEmpty(this.StoredOperandA)) {
					builder.Append(this.StoredOperandA);
					builder.Append(' ');

					switch (this.StoredOperator) {
						case CalculatorOperations.Add:
							builder.Append('+');
							break;
						case CalculatorOperations.Divide:
							builder.Append('÷');
							break;
						case CalculatorOperations.Multiply:
							builder.Append('×');
							break;
						case CalculatorOperations.Subtract:
							builder.Append('-');
							break;
						case CalculatorOperations.None:
							// Discards the operand text already appended, so an operand with no
							// operator shows nothing.
							builder.Clear();
							return string.Empty;
						default:
							// Any operator value other than None and the four arithmetic ones
							// throws here.
							throw new ArgumentOutOfRangeException("Unknown value for PendingOperation.");
						}

					if (!string.IsNullOrEmpty(this.StoredOperandB)) {
						builder.Append(' ');
						builder.Append(this.StoredOperandB);
						builder.Append(" =");
						}
					}
				return builder.ToString();
				}
			}

		/// <summary>
		/// Raw operand value, where NaN means no operand. Setting it always raises the
		/// PendingSumText notification.
		/// </summary>
		internal double StoredOperandAValue {
			get { return this._sumState.OperandA; }
			set {
				this._sumState.OperandA = value;
				NotifyOfPropertyChange("PendingSumText");
				}
			}

		/// <summary>
		/// Formatted like the display, with up to DisplayLength significant digits.
		/// </summary>
		public string StoredOperandA {
			get {
				if (double.IsNaN(this._sumState.OperandA))
					return string.Empty;
				else {
					string format = "G" + this.DisplayLength;
					return string.Format(this.NumberFormatInfo, "{0:" + format + "}", this._sumState.OperandA);
					}
				}
			}
		
		/// <summary>
		/// Only the stored operator is shown in PendingSumText, and it notifies only when it
		/// changes.
		/// </summary>
		public CalculatorOperations StoredOperator {
			get { return this._sumState.StoredOperator; }
			internal set {
				if (this._sumState.StoredOperator != value) {
					this._sumState.StoredOperator = value;
					NotifyOfPropertyChange("PendingSumText");
					}
				}
			}

		internal double StoredOperandBValue {
			get { return this._sumState.OperandB; }
			set {
				this._sumState.OperandB = value;
				NotifyOfPropertyChange("PendingSumText");
				}
			}

		public string StoredOperandB {
			get {
				if (double.IsNaN(this._sumState.OperandB))
					return string.Empty;
				else {
					string format = "G" + this.DisplayLength;
					return string.Format(this.NumberFormatInfo, "{0:" + format + "}", this._sumState.OperandB);
					}
				}
			}

		/// <summary>
		/// Unlike StoredOperator, changing this raises no notification and does not show in
		/// PendingSumText.
		/// </summary>
		public CalculatorOperations PendingOperator {
			get { return this._sumState.PendingOperator; }
			internal set { this._sumState.PendingOperator = value; }
			}

		/// <summary>
		/// Fixed at 8 significant digits for the display and both operands.
		/// </summary>
		public int DisplayLength { get { return 8; } }

		/// <summary>
		/// Falls back lazily to the current culture if nothing has been assigned. The plug-in
		/// assigns the grid set's format when it creates the core.
		/// </summary>
		public NumberFormatInfo NumberFormatInfo {
			get {
				if (this._numberFormatInfo == null)
					this._numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
				return _numberFormatInfo;
				}
			set { this._numberFormatInfo = value; }
			}

		#endregion

		#region Operations

		public void Digit(int digit) {
			// Values outside 0 to 9 are rejected before reaching the current state's handler.
			if (digit < 0 || digit > 9)
				throw new ArgumentOutOfRangeException();
			this._states[this._sumState.State].Digit(digit);
			}

		public void Decimal() {
			this._states[this._sumState.State].Decimal();
			}

		public void Operation(CalculatorOperations operation) {
			// Enum.IsDefined accepts any declared value, including None, and rejects undeclared
			// casts.
			if (!Enum.IsDefined(typeof(CalculatorOperations), operation))
				throw new ArgumentOutOfRangeException();
			this._states[this._sumState.State].Operation(operation);
			}

		public void Equals() {
			this._states[this._sumState.State].Equals();
			}

		public void Clear() {
			this._states[this._sumState.State].Clear();
			}

		public void Backspace() {
			this._states[this._sumState.State].Backspace();
			}

		#endregion
		}
	}
