/*
 * Translates a key press, its Ctrl and Shift state, and the editor's selection, return and
 * alignment settings into one of the routed editing commands that CommandBindingFactory binds. The
 * out flag separates two kinds of null result. Null with handled true means the key is consumed
 * with no command, as for Ctrl+Shift+Delete, Ctrl+Shift+Backspace, or Shift+Delete without a
 * selection. Null with handled false means the key is not claimed, as for an unlisted key or an
 * Enter or alignment shortcut whose conditions fail.
 */
using System.Windows.Documents;
using System.Windows.Input;

namespace SyreVan.Text.Controls
{
	static class KeyCommandMapper
	{
		public static RoutedUICommand? MapCommand(
			Key key,
			bool ctrl,
			bool shift,
			bool hasSelection,
			bool acceptsReturn,
			bool allowAlignment,
			out bool handled)
		{
			// handled starts true and every return inside the switch keeps it; only reaching the
			// end after a break or an unmatched key clears it.
			handled = true;
			switch (key)
			{
				case Key.Left:
					{
						// The combined check must come first, because the Shift-only test below
						// would otherwise catch Ctrl+Shift+Left and select by character instead of
						// by word.
						if (shift && ctrl)
						{
							return EditingCommands.SelectLeftByWord;
						}

						if (shift)
						{
							return EditingCommands.SelectLeftByCharacter;
						}

						if (!ctrl)
						{
							return EditingCommands.MoveLeftByCharacter;
						}

						return EditingCommands.MoveLeftByWord;
					}

				case Key.Right:
					{
						if (shift && ctrl)
						{
							return EditingCommands.SelectRightByWord;
						}

						if (shift)
						{
							return EditingCommands.SelectRightByCharacter;
						}

						if (!ctrl)
						{
							return EditingCommands.MoveRightByCharacter;
						}

						return EditingCommands.MoveRightByWord;
					}

				// Ctrl turns line steps into paragraph steps and Shift picks the Select form, so
				// Ctrl+Shift+Up gives SelectUpByParagraph.
				case Key.Up:
					{
						if (ctrl)
						{
							if (!shift)
							{
								return EditingCommands.MoveUpByParagraph;
							}

							return EditingCommands.SelectUpByParagraph;
						}

						if (!shift)
						{
							return EditingCommands.MoveUpByLine;
						}

						return EditingCommands.SelectUpByLine;
					}

				case Key.Down:
					{
						if (ctrl)
						{
							if (!shift)
							{
								return EditingCommands.MoveDownByParagraph;
							}

							return EditingCommands.SelectDownByParagraph;
						}

						if (!shift)
						{
							return EditingCommands.MoveDownByLine;
						}

						return EditingCommands.SelectDownByLine;
					}

				case Key.Home:
					{
						if (ctrl)
						{
							if (!shift)
							{
								return EditingCommands.MoveToDocumentStart;
							}

							return EditingCommands.SelectToDocumentStart;
						}

						if (!shift)
						{
							return EditingCommands.MoveToLineStart;
						}

						return EditingCommands.SelectToLineStart;
					}

				case Key.End:
					{
						if (ctrl)
						{
							if (!shift)
							{
								return EditingCommands.MoveToDocumentEnd;
							}

							return EditingCommands.SelectToDocumentEnd;
						}

						if (!shift)
						{
							return EditingCommands.MoveToLineEnd;
						}

						return EditingCommands.SelectToLineEnd;
					}

				case Key.Delete:
					{
						if (shift && ctrl)
						{
							return null;
						}

						// Shift+Delete maps to plain Delete only when there is a selection.
						if (shift)
						{
							if (!hasSelection)
							{
								return null;
							}

							return EditingCommands.Delete;
						}

						if (!ctrl)
						{
							return EditingCommands.Delete;
						}

						return EditingCommands.DeleteNextWord;
					}

				case Key.Back:
					{
						if (shift && ctrl)
						{
							return null;
						}

						if (!ctrl)
						{
							return EditingCommands.Backspace;
						}

						return EditingCommands.DeletePreviousWord;
					}

				case Key.Enter:
					{
						// With acceptsReturn false, Ctrl+Enter still inserts a paragraph break,
						// while plain Enter breaks out of the switch as unhandled.
						if (acceptsReturn || ctrl)
						{
							return EditingCommands.EnterParagraphBreak;
						}
						break;
					}

				// Paragraph alignment

				case Key.L:
					{
						// Alignment needs allowAlignment and Ctrl without Shift. Ctrl+Shift+L, or
						// any alignment key while alignment is disallowed, falls through as
						// unhandled.
						if (allowAlignment && ctrl && !shift)
						{
							return EditingCommands.AlignLeft;
						}
						break;
					}

				case Key.R:
					{
						if (allowAlignment && ctrl && !shift)
						{
							return EditingCommands.AlignRight;
						}
						break;
					}

				case Key.E:
					{
						if (allowAlignment && ctrl && !shift)
						{
							return EditingCommands.AlignCenter;
						}
						break;
					}

				case Key.J:
					{
						if (allowAlignment && ctrl && !shift)
						{
							return EditingCommands.AlignJustify;
						}
						break;
					}
			}

			handled = false;
			return null;
		}
	}
}
