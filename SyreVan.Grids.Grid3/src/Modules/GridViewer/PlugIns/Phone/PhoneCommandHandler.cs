/*
 * Binds phone commands from the grid to actions on the phone plug-in, and adapts the workspace
 * text commands so that typed text edits the number being dialled. The constructor first takes the
 * explorer handler's commands, then registers one delegate per command definition. Most delegates
 * run on the calling thread; only contact editing is sent to the UI thread. All twenty-one dial
 * commands share one delegate, which reads the key to send from the command's own definition. Text
 * input, clearing and backward deletion are forwarded to the plug-in, and the current number is
 * exposed as the text context.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Phone;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;

internal class PhoneCommandHandler : WorkspaceCommandHandler<PhonePlugInDefinition, PhonePlugIn>
{
	/// <summary>
	/// Tells the base workspace handler that spelling cannot be set for this plug-in.
	/// </summary>
	protected override bool CanSetSpelling => false;

	public PhoneCommandHandler(PhonePlugInDefinition plugInDefinition, PhoneExplorerCommandHandler explorerCommands)
		: base(plugInDefinition)
	{
		// Adds the explorer handler's implementations to this handler, so its commands (such as
		// accepting a call) are also handled here.
		AddRange(explorerCommands);
		AddCommandImplementation(PreviousCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			plugIn.CallLog.Previous();
		});
		AddCommandImplementation(NextCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			plugIn.CallLog.Next();
		});
		AddCommandImplementation(OpenCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			// Loads the contact address of the call log's current entry as the number, so it can
			// then be dialled with the Call command.
			plugIn.SetNumber(plugIn.CallLog.GetContactAddress(), false);
		});
		AddCommandImplementation(DeleteCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			plugIn.CallLog.DeleteItem();
		});
		AddCommandImplementation(CallCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			// Dials whatever number is currently held by the plug-in, including any digits typed
			// or dialled so far.
			plugIn.Call(plugIn.Number);
		});
		AddCommandImplementation(HangUpCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			plugIn.PhoneConnector.EndCall();
		});
		AddCommandImplementation(CallNowCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			// Unlike Call, this ignores the current number and dials the one carried in the
			// command's parameters.
			plugIn.Call(CallNowCommandDefinition.GetNumber(parameters));
		});
		AddCommandImplementation(PhoneVolumeCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			// Both the option and the specific value come from the command parameters, so one
			// command can increase, decrease or set an exact volume.
			plugIn.SetVolume(SetValueOptionCommandDefinition.GetOption(parameters), SetValueOptionCommandDefinition.GetSpecificValue(parameters));
		});
		AddCommandImplementation(DialOneCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			// Each dial command uses this same body; the digit or symbol sent comes from the
			// definition in the execution context, not from the delegate.
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialTwoCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialThreeCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialFourCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialFiveCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialSixCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialSevenCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialEightCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialNineCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialZeroCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialAsteriskCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialHashCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialPlusCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(DialPauseCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			Dial(plugIn, context);
		});
		AddCommandImplementation(PhoneAutoContentCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			// Replaces the current number with the one given in the command parameters.
			plugIn.SetNumber(PhoneAutoContentCommandDefinition.GetNumber(parameters), false);
		});
		AddCommandImplementation(EditContactCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			// Runs on the UI thread because it opens contact editing in the Contacts plug-in. It
			// passes the call log entry's address, marks it as a phone address and passes this
			// phone plug-in's definition ID.
			context.GridViewer.PlugInManager.GetPlugIn<SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts.ContactsPlugIn>().EditContact(plugIn.CallLog.GetContactAddress(), ContactAddressType.Phone, plugIn.Definition.ID);
		});
		AddCommandImplementation(ToggleLoudspeakerCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
		});
		AddCommandImplementation(IncreasePhoneVolumeCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			// The specific value is 0 because the option alone requests a relative change.
			plugIn.SetVolume(SetValueOptions.Increase, 0);
		});
		AddCommandImplementation(DecreasePhoneVolumeCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(PhonePlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
		{
			plugIn.SetVolume(SetValueOptions.Decrease, 0);
		});
	}

	/// <summary>
	/// Sends one key to the plug-in, taken from the executing command's definition.
	/// </summary>
	private void Dial(PhonePlugIn plugIn, CommandExecutionContext context)
	{
		// The cast assumes the definition derives from DialCommandDefinitionBase; any other
		// definition would throw InvalidCastException here.
		plugIn.Dial(((DialCommandDefinitionBase)context.Command.CommandDefinition).KeyCharacter);
	}

	protected override TextContext GetTextContext(CommandExecutionContext context)
	{
		// Wraps the current number in a new text base, so text processing treats the dialled
		// number as the document it works on.
		return new TextContext(DocumentController.CreateTextBase(GetPlugIn(context).Number));
	}

	protected override void InsertTextImplementation(TextBase text, CommandExecutionContext context)
	{
		// Passes only the plain text of the input to the plug-in, which decides how the characters
		// change the number.
		GetPlugIn(context).OnTextInput(text.Text);
	}

	protected override void InsertPunctuation(string punctuation, CommandExecutionContext context)
	{
	}

	protected override void Clear(CommandExecutionContext context)
	{
		// Empties the number held by the plug-in.
		GetPlugIn(context).Clear();
	}

	protected override void CopyToClipboard(CommandExecutionContext context)
	{
	}

	protected override void PasteFromClipboard(CommandExecutionContext context)
	{
	}

	protected override void DeleteCharacters(CommandExecutionContext context, Direction direction, int count)
	{
		// Only backward deletion changes the number: for example, a backspace count of 2 removes
		// the last two digits. Forward deletion does nothing.
		if (direction == Direction.Backwards)
		{
			GetPlugIn(context).DeleteDigit(count);
		}
	}

	protected override void Speak(CommandExecutionContext context, SpeakUnit unit, bool moveCaret, bool canUseSecondScreen)
	{
	}

	protected override void MoveInsertionPoint(CommandExecutionContext context, MoveInsertionPointUnit moveUnit, Direction direction, bool select)
	{
	}

	protected override void SelectAll(CommandExecutionContext context)
	{
	}

	protected override void SelectNone(CommandExecutionContext context)
	{
	}
}
