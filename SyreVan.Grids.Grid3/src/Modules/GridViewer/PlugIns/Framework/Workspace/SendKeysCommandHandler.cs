using System;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
	/// <summary>
	/// A command handler for plug-ins which create a workspace window on the computer and 
	/// simulate keystrokes to input text into such a window.
	/// </summary>
	/// <typeparam name="TD">The typed plug-in definition, for an implementation of SendKeysPlugIn</typeparam>
	/// <typeparam name="TP">The typed plug-in implementation, itself an implementation of SendKeysPlugIn</typeparam>
	internal abstract class SendKeysCommandHandler<TD, TP> : WorkspaceCommandHandler<TD, TP>
		where TD : IPlugInDefinition
		where TP : SendKeysPlugIn
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="SendKeysCommandHandler&lt;TD, TP&gt;" /> class.
		/// </summary>
		public SendKeysCommandHandler(TD plugInDefinition)
			: base(plugInDefinition)
		{
			AddCommandImplementation(KeyboardKeyCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugin, context, parameters) =>
				plugin.WorkspaceContent.SendKeys(KeyboardKeyCommandDefinition.GetKeyString(parameters)));

			AddCommandImplementation(AdvancedKeyboardKeyCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
			{
				var virtualKey = AdvancedKeyboardKeyCommandDefinition.GetVirtualKey(parameters);
				var extendedKeyFlag = AdvancedKeyboardKeyCommandDefinition.GetExtendedKeyFlag(parameters);
				var keyAction = AdvancedKeyboardKeyCommandDefinition.GetKeyAction(parameters);
				var virtualKey2 = AdvancedKeyboardKeyCommandDefinition.GetVirtualKey2(parameters);
				var extendedKey2Flag = AdvancedKeyboardKeyCommandDefinition.GetExtendedKeyFlag2(parameters);

				if (keyAction == AdvancedKeyAction.Up)
				{
					if (virtualKey2 != 0)
					{
						SendKeyAction(plugIn, keyAction, virtualKey2, extendedKey2Flag);
					}

					SendKeyAction(plugIn, keyAction, virtualKey, extendedKeyFlag);
				}
				else
				{
					SendKeyAction(plugIn, keyAction, virtualKey, extendedKeyFlag);

					if (virtualKey2 != 0)
					{
						SendKeyAction(plugIn, keyAction, virtualKey2, extendedKey2Flag);
					}
				}
			});

			AddCommandImplementation(NextKeyboardLanguageCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.NextKeyboard());
			AddCommandImplementation(SetKeyboardLanguageCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetKeyboard(SetKeyboardLanguageCommandDefinition.GetKeyboardLayoutId(parameters)));
		}

		private static void SendKeyAction(TP plugIn, AdvancedKeyAction advancedKeyAction, int virtualKey, bool extendedKey)
		{
			switch (advancedKeyAction)
			{
				case AdvancedKeyAction.Press:
					plugIn.WorkspaceContent.KeyPress(virtualKey, extendedKey);
					break;

				case AdvancedKeyAction.Down:
					plugIn.WorkspaceContent.KeyDown(virtualKey, extendedKey);
					break;

				case AdvancedKeyAction.Up:
					plugIn.WorkspaceContent.KeyUp(virtualKey, extendedKey);
					break;
			}
		}

		/// <summary>
		/// Gets the text context.
		/// </summary>
		/// <param name="context">The context.</param>
		protected override TextContext GetTextContext(CommandExecutionContext context)
		{
			return GetPlugIn(context).WorkspaceContent.TextContext;
		}

		/// <summary>
		/// Corresponds to the typed text implementation for this command
		/// </summary>
		/// <param name="text">Text typed into a text input control</param>
		/// <param name="context">Command execution context. For text input implementations 
		/// this includes not only the context of the command execution, but the set of actual 
		/// text input commands captured within a typing related Cmd block.</param>
		protected override void InsertTextImplementation(TextBase text, CommandExecutionContext context)
		{
			TP plugIn = GetPlugIn(context);

			string priorText = GetTextContext(context)?.Text?.Text ?? string.Empty;

			string textToSend = plugIn.WorkspaceContent.EscapeString(text.Text);
			SendKeys(context, textToSend);

			TextBase currentText = GetTextContext(context)?.Text;
			if (currentText != null)
			{
				for (var index = priorText.Length; index < currentText.Text.Length; index++)
				{
					var precedingIsSeparator = Characters.IsWordSeparator(currentText.Text, index - 1);
					var currentIsSeparator = Characters.IsWordSeparator(currentText.Text, index);
					if (currentIsSeparator && !precedingIsSeparator)
					{
						plugIn.TextProcessor.OnWordCompleted(new TextContext(currentText, index));
					}
				}

				plugIn.SpeakAsYouType(currentText, text);
			}
		}

		/// <summary>
		/// Clear the text content of a target text input control
		/// </summary>
		/// <param name="context">Command execution context. For text input implementations 
		/// this includes not only the context of the command execution, but the set of actual 
		/// text input commands captured within a typing related Cmd block.</param>
		protected override void Clear(CommandExecutionContext context)
		{
			SendKeys(context, "{control}a{delete}");
		}

		/// <summary>
		/// Backspace into the text by a specified number of characters
		/// </summary>
		/// <param name="context">Command execution context. For text input implementations 
		/// this includes not only the context of the command execution, but the set of actual 
		/// text input commands captured within a typing related Cmd block.</param>
		/// <param name="direction">A specified direction relative to the typed text (e.g. forwards or backwards)</param>
		/// <param name="count">Number of characters to delete</param>
		protected override void DeleteCharacters(CommandExecutionContext context, Direction direction, int count)
		{
			if (count < 1)
			{
				// Nothing to do.
				return;
			}

			string formatString = (direction == Direction.Right ? "{delete}" : "{backspace}");
			string textToSend = String.Join("", Enumerable.Repeat(formatString, count));
			SendKeys(context, textToSend);
		}

		/// <summary>
		/// Move the insertion point backwards or forwards over some quantity of text within this         
		/// target text input control
		/// </summary>
		/// <param name="context">Command execution context. For text input implementations 
		/// this includes not only the context of the command execution, but the set of actual 
		/// text input commands captured within a typing related Cmd block.</param>
		/// <param name="moveUnit">The quantity of text by which to move</param>
		/// <param name="direction">A specified direction relative to the typed text (e.g. forwards or backwards)</param>
		/// <param name="select">If true, then the text is selected up to the new insertion point, otherwise no selection 
		/// occurs and the insertion point is simply moved</param>
		protected override void MoveInsertionPoint(CommandExecutionContext context, MoveInsertionPointUnit moveUnit, Direction direction, bool select)
		{
			string selectString = select ? "{shift}" : "";

			switch (moveUnit)
			{
				case MoveInsertionPointUnit.Character:
					SendKeys(context, selectString + (direction == Direction.Left ? "{left}" : "{right}"));
					break;

				case MoveInsertionPointUnit.Word:
					SendKeys(context, selectString + (direction == Direction.Left ? "{control}{left}" : "{control}{right}"));
					break;

				case MoveInsertionPointUnit.Line:
					SendKeys(context, selectString + (direction == Direction.Left ? "{control}{home}" : "{control}{end}"));
					break;
			}
		}

		/// <summary>
		/// Select all text within this target text input control
		/// </summary>
		/// <param name="context">Command execution context. For text input implementations 
		/// this includes not only the context of the command execution, but the set of actual 
		/// text input commands captured within a typing related Cmd block.</param>
		protected override void SelectAll(CommandExecutionContext context)
		{
			SendKeys(context, "{control}a");
		}

		/// <summary>
		/// Clears any selection within this target text input control
		/// </summary>
		/// <param name="context">Command execution context. For text input implementations 
		/// this includes not only the context of the command execution, but the set of actual 
		/// text input commands captured within a typing related Cmd block.</param>
		protected override void SelectNone(CommandExecutionContext context)
		{
			TextContext textContext = GetTextContext(context);

			if (textContext.SelectionAnchor != null && textContext.SelectionAnchor.Value != textContext.InsertionPoint)
			{
				if (textContext.SelectionAnchor.Value > textContext.InsertionPoint)
				{
					// Selection anchor is after insertion point, so move right then left.
					SendKeys(context, "{right}{left}");
				}
				else
				{
					// Selection anchor is before insertion point, so move left then right.
					SendKeys(context, "{left}{right}");
				}
			}
		}

		/// <summary>
		/// Copy selected text from this target text input control to the clipboard
		/// </summary>
		/// <param name="context">Command execution context. For text input implementations 
		/// this includes not only the context of the command execution, but the set of actual 
		/// text input commands captured within a typing related Cmd block.</param>
		protected override void CopyToClipboard(CommandExecutionContext context)
		{
			SendKeys(context, "{control}c");
		}

		/// <summary>
		/// Paste the text content of the system clipboard into this text input control at the 
		/// current insertion point
		/// </summary>
		/// <param name="context">Command execution context. For text input implementations 
		/// this includes not only the context of the command execution, but the set of actual 
		/// text input commands captured within a typing related Cmd block.</param>
		protected override void PasteFromClipboard(CommandExecutionContext context)
		{
			SendKeys(context, "{control}v");
		}

		private void SendKeys(CommandExecutionContext context, string input)
		{
			GetPlugIn(context).WorkspaceContent.SendKeys(input);
		}
	}
}
