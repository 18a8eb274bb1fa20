/*
 * Adds speech feedback and text parsing on top of CalculatorCore inside a grid workspace. Commands
 * reach the core through Digit, Decimal, Operation and Equals, and each then speaks based on the
 * user's speech settings. With letter speaking on, the key pressed is spoken. With word or
 * sentence speaking on, the pending sum is spoken instead. OnTextInput turns a string into key
 * presses, keeps speech off during the batch, and speaks the sum once at the end if an equals was
 * handled. The core is created on first use with the grid set's number format.
 */
using System;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator {
	public class CalculatorPlugIn : WorkspacePlugIn {
		#region Variables

		private CalculatorCore _core;

		/// <summary>
		/// Created on first access, which needs GridViewer.GridSet to be available. This gives a
		/// decimal separator and display format that follow the grid set's culture.
		/// </summary>
		internal CalculatorCore Core {
			get {
				return this._core ?? (this._core = new CalculatorCore() {
					NumberFormatInfo = this.GridViewer.GridSet.CultureInfo.NumberFormat
					});
				}
			}

		/// <summary>
		/// False only while OnTextInput runs, which turns off both SpeakDigits and SpeakSums.
		/// </summary>
		private bool _speakEnabled = true;

		#endregion

		public CalculatorPlugIn(IPlugInDefinition definition, GridViewer gridViewer, CalculatorPlugInState plugInState) : base(definition, gridViewer) {
			// A null saved state is allowed, and the plug-in then keeps its defaults.
			plugInState?.ApplyTo(this);
			}

		protected override IWorkspacePlugInState CreatePlugInState() {
			return new CalculatorPlugInState();
			}

		protected override Boolean _canSpeakAsYouType { get { return true; } }
	
		#region Events

		/// <summary>
		/// For "12+3=", this presses 1, 2, Add, 3 and Equals with speech off, then speaks the sum
		/// once with the result.
		/// </summary>
		public void OnTextInput(string text) {
			this._speakEnabled = false;
			bool equals = false;
			string value = text.Trim();
			foreach (char c in value) {
				bool success = true;
				switch (c) {
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						// Turns the character into its digit value, so '7' gives 7.
						this.Digit(int.Parse(c.ToString()));
						break;
					case '+':
						this.Operation(CalculatorOperations.Add);
						break;
					case '-':
						this.Operation(CalculatorOperations.Subtract);
						break;
					case '/':
						this.Operation(CalculatorOperations.Divide);
						break;
					// Both 'x' and 'X' are also taken as multiply.
					case '*':
					case 'x':
					case 'X':
						this.Operation(CalculatorOperations.Multiply);
						break;
					case '=':
					case '\r':
						this.Equals();
						break;
					case 'c':
					case 'C':
						// Clear and backspace go straight to the core and are never spoken.
						Core.Clear();
						break;
					case '\b':
						this.Core.Backspace();
						break;
					default:
						// Compares against the culture's separator string, so this matches only
						// when that separator is one character long.
						if (c.ToString() == this.Core.NumberFormatInfo.NumberDecimalSeparator) {
							this.Decimal();
						} else {
							// Unrecognised characters are skipped without stopping the loop.
							success = false;
							}
						break;
					}
				equals |= success && (c == '=' || c == '\r');
				}
			this._speakEnabled = true;
			if (equals) {
				this.SpeakSum("=", true);
				}
			}

		#endregion

		#region Operations

		internal void Digit(int digit) {
			this.Core.Digit(digit);
			if (this.SpeakDigits) {
				this.Speak(digit.ToString());
				}
			}

		/// <summary>
		/// The spoken word is chosen after the core has handled the operator, so SpeakSum reads the
		/// pending sum as it then stands.
		/// </summary>
		internal void Operation(CalculatorOperations operation) {
			this.Core.Operation(operation);
			string speech;
			switch (operation) {
				case CalculatorOperations.Add:
					speech = Translation.StringTranslator.T("plus", "Calculator");
					break;
				case CalculatorOperations.Divide:
					speech = Translation.StringTranslator.T("divided by", "Calculator");
					break;
				case CalculatorOperations.Multiply:
					speech = Translation.StringTranslator.T("multiplied by", "Calculator");
					break;
				case CalculatorOperations.Subtract:
					speech = Translation.StringTranslator.T("minus", "Calculator");
					break;
				default:
					throw new InvalidOperationException();
				}
			this.SpeakSum(speech, false);
			}

		internal void Equals() {
			this.Core.Equals();
			this.SpeakSum("=", true);
			}

		internal void Decimal() {
			this.Core.Decimal();
			if (this.SpeakDigits) {
				this.Speak(Translation.StringTranslator.T("point", "Calculator"));
				}
			}

		#endregion

		#region Speech

		/// <summary>
		/// Per-key speech needs batch speech on, the user's speak-letters setting, and the base
		/// plug-in's CanSpeakAsYouType.
		/// </summary>
		private bool SpeakDigits { get { return this._speakEnabled && GridApp.User.Settings.SpeechSettings.SpeakLetters && CanSpeakAsYouType; } }

		/// <summary>
		/// Sum speech needs either the speak-words or speak-sentences setting, as well as batch
		/// speech and CanSpeakAsYouType.
		/// </summary>
		private bool SpeakSums { get { return this._speakEnabled && 
										  (GridApp.User.Settings.SpeechSettings.SpeakWords || GridApp.User.Settings.SpeechSettings.SpeakSentences) && 
										  CanSpeakAsYouType; } }

		/// <summary>
		/// With pending sum "12 + 3 =" and result "15" this gives "12 + 3 = 15". Trim drops the
		/// leading space when there is no pending sum.
		/// </summary>
		internal string GetSumText() {
			return (this.Core.PendingSumText + " " + this.Core.CalculatorText).Trim();
		}


		/// <summary>
		/// Prefers reading the sum and falls back to the entered key's word only when sum speech is
		/// off but per-key speech is on.
		/// </summary>
		private void SpeakSum(string textEntered, bool includeCalculatorText) {
			if (this.SpeakSums)
				this.Speak(includeCalculatorText ? this.GetSumText() : this.Core.PendingSumText);
			else if (this.SpeakDigits)
				this.Speak(textEntered);
			}

		internal void Speak(SpeakUnit unit) {
			// Line and Page speak only the result or error text, and every other unit speaks the
			// full sum.
			switch (unit) {
				case SpeakUnit.Line:
				case SpeakUnit.Page:
					this.Speak(this.Core.CalculatorText);
					break;
				default:
					this.Speak(this.GetSumText());
					break;
				}
			}

		/// <summary>
		/// Null becomes an empty string, and operator symbols are replaced by translated words, so
		/// "12 + 3 = 15" is read as "12 plus 3 = 15". A minus sign on a negative number is also
		/// read as "minus".
		/// </summary>
		private void Speak(string text) {
			ServiceContainer.GlobalInstance.GetService<ISpeechService>().Speak(
				(text ?? string.Empty)
					.Replace("-", Translation.StringTranslator.T("minus", "Calculator"))
					.Replace("+", Translation.StringTranslator.T("plus", "Calculator"))
					.Replace("÷", Translation.StringTranslator.T("divided by", "Calculator"))
					.Replace("×", Translation.StringTranslator.T("multiplied by", "Calculator")),
					this.GridViewer.GridSet.Locale.Settings);
			}

		#endregion
		}
	}
