/*
 * Builds the WPF command bindings that connect routed editing and application commands to a
 * controller. They cover cursor moves and selection extension, deletion, formatting toggles,
 * alignment, clipboard, text entry, symbol commands and undo. GetCommandBindings is an iterator,
 * so each binding is created only as the sequence is enumerated. Every binding comes from one of
 * two local helpers that wrap the action in the same sequence: record an undo state, raise the
 * before-command notification, run the action and mark the routed event handled. Horizontal moves
 * route their visual left or right through the caller's getDirection delegate, while vertical,
 * line-end and document-end moves pass a fixed Direction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Input;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Symbols;

namespace SyreVan.Text.Controls
{
	static class CommandBindingFactory
	{
		/// <summary>
		/// Each call produces fresh CommandBinding instances whose handlers close over controller
		/// and getDirection, so enumerating the result twice yields two independent sets bound to
		/// the same controller. The last argument of MoveInsertionPoint is false for every Move
		/// command and true for its matching Select command; each such pair otherwise passes the
		/// same unit and direction.
		/// </summary>
		public static IEnumerable<CommandBinding> GetCommandBindings(Controller controller, Func<CursorDirection, Direction> getDirection)
		{
			{
				// Move by character.

				yield return CreateCommandBinding(EditingCommands.MoveLeftByCharacter, () =>
				{
					// getDirection is evaluated inside the handler, not when the binding is built,
					// so a change in what Left maps to takes effect on the next execution without
					// rebuilding the bindings.
					controller.MoveInsertionPoint(MoveInsertionPointUnit.Character, getDirection(CursorDirection.Left), false);
				});

				yield return
					CreateCommandBinding(
						EditingCommands.MoveRightByCharacter,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Character, getDirection(CursorDirection.Right), false));
			}

			{
				// Move by word.

				yield return
					CreateCommandBinding(
						EditingCommands.MoveLeftByWord,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Word, getDirection(CursorDirection.Left), false));

				yield return
					CreateCommandBinding(
						EditingCommands.MoveRightByWord,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Word, getDirection(CursorDirection.Right), false));
			}

			{
				// Move by sentences.

				yield return
					CreateCommandBinding(
						Commands.MoveLeftBySentence,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Sentence, getDirection(CursorDirection.Left), false));

				yield return
					CreateCommandBinding(
						Commands.MoveRightBySentence,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Sentence, getDirection(CursorDirection.Right), false));
			}

			{
				// Move by lines.

				yield return
					CreateCommandBinding(
						EditingCommands.MoveToLineStart,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.LineEnd, Direction.Backward, false));

				// Like the line-start binding above, this uses the LineEnd unit; only the
				// Direction tells them apart, with Backward reaching the start of the line.
				yield return
					CreateCommandBinding(
						EditingCommands.MoveToLineEnd,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.LineEnd, Direction.Forward, false));

				// Unlike the horizontal moves, vertical moves do not go through getDirection: up
				// is always Backward and down is always Forward.
				yield return
					CreateCommandBinding(
						EditingCommands.MoveUpByLine,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Line, Direction.Backward, false));

				yield return
					CreateCommandBinding(
						EditingCommands.MoveDownByLine,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Line, Direction.Forward, false));
			}

			{
				// Move by paragraph.

				yield return
					CreateCommandBinding(
						EditingCommands.MoveUpByParagraph,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Paragraph, Direction.Backward, false));

				yield return
					CreateCommandBinding(
						EditingCommands.MoveDownByParagraph,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Paragraph, Direction.Forward, false));
			}

			{
				// Move to document start and end.

				yield return
					CreateCommandBinding(
						EditingCommands.MoveToDocumentStart,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.DocumentEnd, Direction.Backward, false));

				// Document start and end follow the same pattern as line start and end, using the
				// DocumentEnd unit with Backward for the start and Forward for the end.
				yield return
					CreateCommandBinding(
						EditingCommands.MoveToDocumentEnd,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.DocumentEnd, Direction.Forward, false));
			}

			{
				// Select by character.

				yield return
					CreateCommandBinding(
						EditingCommands.SelectLeftByCharacter,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Character, getDirection(CursorDirection.Left), true));

				yield return
					CreateCommandBinding(
						EditingCommands.SelectRightByCharacter,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Character, getDirection(CursorDirection.Right), true));
			}

			{
				// Select by word.

				yield return
					CreateCommandBinding(
						EditingCommands.SelectLeftByWord,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Word, getDirection(CursorDirection.Left), true));

				yield return
					CreateCommandBinding(
						EditingCommands.SelectRightByWord,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Word, getDirection(CursorDirection.Right), true));
			}

			{
				// Select by sentences.

				yield return
					CreateCommandBinding(
						Commands.SelectLeftBySentence,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Sentence, getDirection(CursorDirection.Left), true));

				yield return
					CreateCommandBinding(
						Commands.SelectRightBySentence,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Sentence, getDirection(CursorDirection.Right), true));
			}

			{
				// Select by lines.

				yield return
					CreateCommandBinding(
						EditingCommands.SelectToLineStart,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.LineEnd, Direction.Backward, true));

				yield return
					CreateCommandBinding(
						EditingCommands.SelectToLineEnd,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.LineEnd, Direction.Forward, true));

				yield return
					CreateCommandBinding(
						EditingCommands.SelectUpByLine,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Line, Direction.Backward, true));

				yield return
					CreateCommandBinding(
						EditingCommands.SelectDownByLine,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Line, Direction.Forward, true));
			}

			{
				// Select by paragraph.

				yield return
					CreateCommandBinding(
						EditingCommands.SelectUpByParagraph,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Paragraph, Direction.Backward, true));

				yield return
					CreateCommandBinding(
						EditingCommands.SelectDownByParagraph,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.Paragraph, Direction.Forward, true));
			}

			{
				// Select to document start and end.

				yield return
					CreateCommandBinding(
						EditingCommands.SelectToDocumentStart,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.DocumentEnd, Direction.Backward, true));

				yield return
					CreateCommandBinding(
						EditingCommands.SelectToDocumentEnd,
						() => controller.MoveInsertionPoint(MoveInsertionPointUnit.DocumentEnd, Direction.Forward, true));
			}
			{
				// SelectAll is bound as a method group, but it still passes through the undo push
				// and the before-command notification like the lambda bindings.
				yield return CreateCommandBinding(ApplicationCommands.SelectAll, controller.SelectAll);
			}
			{
				// Backspace and Delete both remove one Character unit and differ only in
				// direction; the word-deletion bindings below do the same with the Word unit.
				yield
					return
						CreateCommandBinding(
							EditingCommands.Backspace,
							() => controller.DeleteUnit(MoveInsertionPointUnit.Character, length: 1, direction: Direction.Backward));
			}

			{
				yield return
					CreateCommandBinding(
						EditingCommands.Delete,
						() => controller.DeleteUnit(MoveInsertionPointUnit.Character, length: 1, direction: Direction.Forward));


				yield return
					CreateCommandBinding(
						EditingCommands.DeleteNextWord,
						() => controller.DeleteUnit(MoveInsertionPointUnit.Word, length: 1, direction: Direction.Forward));

				yield return
					CreateCommandBinding(
						EditingCommands.DeletePreviousWord,
						() => controller.DeleteUnit(MoveInsertionPointUnit.Word, length: 1, direction: Direction.Backward));

			}
			{
				// Each toggle reads the current value and writes its negation, so IsBold true
				// becomes false. The undo state is pushed before the toggle runs.
				yield return CreateCommandBinding(EditingCommands.ToggleBold, () => controller.IsBold = !controller.IsBold);
				yield return CreateCommandBinding(EditingCommands.ToggleItalic, () => controller.IsItalic = !controller.IsItalic);
				yield return CreateCommandBinding(EditingCommands.ToggleUnderline, () => controller.IsUnderline = !controller.IsUnderline);
			}
			{
				// Alignment sets an absolute value rather than toggling, so running AlignLeft
				// twice leaves the alignment Left, though each run still pushes an undo state.
				yield return CreateCommandBinding(EditingCommands.AlignLeft, () => controller.TextAlignment = ObjectModel.TextAlignment.Left);
				yield return CreateCommandBinding(EditingCommands.AlignRight, () => controller.TextAlignment = ObjectModel.TextAlignment.Right);
				yield return CreateCommandBinding(EditingCommands.AlignCenter, () => controller.TextAlignment = ObjectModel.TextAlignment.Center);
				yield return CreateCommandBinding(EditingCommands.AlignJustify, () => controller.TextAlignment = ObjectModel.TextAlignment.Justify);
			}
			{
				yield return CreateCommandBinding(ApplicationCommands.Cut, controller.Cut);
				yield return CreateCommandBinding(ApplicationCommands.Copy, controller.Copy);
				yield return CreateCommandBinding(ApplicationCommands.Paste, controller.Paste);
			}

			{
				// A paragraph break is inserted as a newline string through the same Insert call
				// used for entered text. EnterText forwards its command parameter unconverted.
				yield return CreateCommandBinding(EditingCommands.EnterParagraphBreak, () => controller.Insert("\n", false));
				// The parameter helper is instantiated with T = object, so its (T)e.Parameter cast
				// cannot fail. The typed casts inside these lambdas do the real conversion and
				// throw InvalidCastException when the parameter is of another type.
				yield return CreateParameterCommandBinding<object>(Commands.EnterText, o => controller.Insert(o, false));
				yield return CreateParameterCommandBinding<object>(Commands.SetSymbol, o => controller.SetSymbol((ISymbol)o));
				yield return CreateParameterCommandBinding<object>(Commands.SetSkinTone, o => controller.CurrentSkinTone = (SkinTone)o);
				// The (int?)o cast turns a null parameter into null and a boxed int into its
				// value; any other type throws.
				yield return CreateParameterCommandBinding<object>(Commands.HighlightText, o => controller.Highlight((int?)o));
				yield return CreateParameterCommandBinding<object>(Commands.ReplacePreviousSymbol, o => controller.ReplacePreviousSymbol((ISymbol)o));
				// Undo is the only binding that passes pushUndoState false, so undoing does not
				// first record the current state as a new undo step.
				yield return CreateCommandBinding(ApplicationCommands.Undo, () => controller.UndoLastAction(), pushUndoState: false);
			}

			// The undo state is recorded and listeners are notified before the action changes
			// anything. e.Handled is set only after action returns, so an exception from the
			// action leaves the routed event unhandled.
			CommandBinding CreateCommandBinding(ICommand command, Action action, bool pushUndoState = true)
			{
				return new CommandBinding(command, (sender, e) =>
				{
					if (pushUndoState) { controller.PushUndoState(); }
					controller.RaiseBeforeCommandExecuted();
					action();
					e.Handled = true;
				});
			}

			// Follows the same sequence as CreateCommandBinding, except that it always pushes an
			// undo state and hands e.Parameter, cast to T, to the action.
			CommandBinding CreateParameterCommandBinding<T>(ICommand command, Action<T> action)
			{
				return new CommandBinding(command, (sender, e) =>
				{
					controller.PushUndoState();
					controller.RaiseBeforeCommandExecuted();
					action((T)e.Parameter);
					e.Handled = true;
				});
			}
		}
	}
}
