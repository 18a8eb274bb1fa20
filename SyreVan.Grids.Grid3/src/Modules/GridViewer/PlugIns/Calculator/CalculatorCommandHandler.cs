/*
 * Turns calculator workspace commands and the base handler's text-editing hooks into calls on the
 * calculator plug-in and its core. The constructor binds 16 commands (ten digits, the decimal
 * point, four operators and equals) to plug-in methods, each run on the UI thread. Typed and
 * pasted text goes through the plug-in's character parser, and clipboard copy takes the full sum
 * text. Clear and leftward delete go straight to the core, and caret movement, selection and
 * punctuation do nothing.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Calculator;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator {
	public class CalculatorCommandHandler : WorkspaceCommandHandler<CalculatorPlugInDefinition,CalculatorPlugIn> {
		/// <summary>
		/// Tells the base handler that spelling cannot be set for this workspace.
		/// </summary>
		protected override bool CanSetSpelling { get { return false; } }

		/// <summary>
		/// Each lambda ignores the context and parameters and calls the plug-in rather than the
		/// core, so the plug-in can speak the key after the core handles it.
		/// </summary>
		public CalculatorCommandHandler(CalculatorPlugInDefinition plugInDefinition) : base(plugInDefinition) {
			AddCommandImplementation(NumeralOneCommandDefinition.Instance, 
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(1));

			AddCommandImplementation(NumeralTwoCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(2));

			AddCommandImplementation(NumeralThreeCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(3));

			AddCommandImplementation(NumeralFourCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(4));

			AddCommandImplementation(NumeralFiveCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(5));

			AddCommandImplementation(NumeralSixCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(6));

			AddCommandImplementation(NumeralSevenCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(7));

			AddCommandImplementation(NumeralEightCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(8));

			AddCommandImplementation(NumeralNineCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(9));

			AddCommandImplementation(NumeralZeroCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Digit(0));

			// Goes through the plug-in so the translated word "point" can be spoken.
			AddCommandImplementation(DecimalPointCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Decimal());

			AddCommandImplementation(AddCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Operation(CalculatorOperations.Add));

			AddCommandImplementation(SubtractCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Operation(CalculatorOperations.Subtract));

			AddCommandImplementation(MultiplyCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Operation(CalculatorOperations.Multiply));

			AddCommandImplementation(DivideCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Operation(CalculatorOperations.Divide));

			// The plug-in's Equals works out the result in the core and then speaks the whole sum.
			AddCommandImplementation(EqualsCommandDefinition.Instance,
				InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.Equals());
			}

		/// <summary>
		/// The text context is built from the core's Display string, which is empty while the
		/// calculator is in error.
		/// </summary>
		protected override TextContext GetTextContext(CommandExecutionContext context) {
			return new TextContext(DocumentController.CreateTextBase(this.GetPlugIn(context).Core.Display));
			}

		/// <summary>
		/// Inserted text is parsed one character at a time as key presses, and any character the
		/// parser does not recognise is skipped.
		/// </summary>
		protected override void InsertTextImplementation(TextBase text, CommandExecutionContext context) {
			GetPlugIn(context).OnTextInput(text.Text);
			}

		protected override void InsertPunctuation(string punctuation, CommandExecutionContext context) {
			}

		/// <summary>
		/// Calls the core directly, so unlike the digit and operator commands nothing is spoken.
		/// </summary>
		protected override void Clear(CommandExecutionContext context) {
			GetPlugIn(context).Core.Clear();
			}

		/// <summary>
		/// Copies the pending sum with the result, for example "12 + 3 = 15", not just the display.
		/// </summary>
		protected override void CopyToClipboard(CommandExecutionContext context) {
			SyreVan.Services.ServiceContainer.GlobalInstance.GetService<SyreVan.Text.IClipboardService>()
				.SetClipboard<string>(GetPlugIn(context).GetSumText());
			}

		/// <summary>
		/// A null clipboard becomes an empty string because OnTextInput calls Trim on its argument.
		/// </summary>
		protected override void PasteFromClipboard(CommandExecutionContext context) {
			GetPlugIn(context).OnTextInput(SyreVan.Services.ServiceContainer.GlobalInstance.GetService<SyreVan.Text.IClipboardService>().GetClipboard<string>() ?? string.Empty);
			}

		/// <summary>
		/// Only leftward deletes are handled, one core backspace per count, so a count of 3 gives
		/// three backspaces. Rightward deletes and a count of zero or less do nothing.
		/// </summary>
		protected override void DeleteCharacters(CommandExecutionContext context, Direction direction, int count) {
			if (direction == Direction.Left) {
				for (int i = 0; i < count; ++i) {
					GetPlugIn(context).Core.Backspace();
				}
			}
		}

		/// <summary>
		/// moveCaret and canUseSecondScreen are ignored, and only the unit decides what the plug-in
		/// speaks.
		/// </summary>
		protected override void Speak(CommandExecutionContext context, SpeakUnit unit, bool moveCaret, bool canUseSecondScreen) {
			GetPlugIn(context).Speak(unit);
			}

		/// <summary>
		/// The calculator has no caret or selection, so this and the two selection overrides below
		/// do nothing.
		/// </summary>
		protected override void MoveInsertionPoint(CommandExecutionContext context, MoveInsertionPointUnit moveUnit, Direction direction, bool select) {
			}

		protected override void SelectNone(CommandExecutionContext context) {
			}

		protected override void SelectAll(CommandExecutionContext context) {
			}
		}
	}
