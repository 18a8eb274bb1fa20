/*
 * View models for the parameters of built-in commands. Most expose properties that read and write
 * the command model's parameter collection through static definition helpers and raise a change
 * notification, and their constructors add editor items bound to those properties. The speak view
 * model shows or hides its move-cursor editor whenever the speak unit changes. The toggle view
 * model filters, renames and coerces the available actions. Summary properties build short
 * descriptions and list the properties they depend on. The verb-part data struct ignores the
 * participle type in equality unless the verb part is a participle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Translation;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.Timer;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SpeakCommandParametersViewModel : CommandParametersViewModel
	{
		public SpeakUnit SpeakUnit
		{
			get { return SpeakCommandDefinition.GetUnit(this.Command.Model.Parameters); }
			set
			{
				SpeakCommandDefinition.SetUnit(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("SpeakUnit");
			}
		}

		public bool MoveCaret
		{
			get { return SpeakCommandDefinition.GetMoveCaret(this.Command.Model.Parameters); }
			set
			{
				SpeakCommandDefinition.SetMoveCaret(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("MoveCaret");
			}
		}

		public SpeakCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			// The label is the translated "Text to Speak" only on iOS; on other platforms the
			// editor gets an empty label.
			this.AddItem(
				new SpeakUnitCommandParameterEditorViewModel(() => SpeakUnit),
				PlatformUtility.PlatformType == PlatformType.iOS ? StringTranslator.T("Text to Speak", "Speech") : String.Empty);
			// A reference to this editor is kept so OnSpeakUnitChanged can relabel it and move it
			// in and out of Items.
			_moveCaretParameterEditor = this.AddItem(new CheckBoxCommandParameterEditorViewModel(() => MoveCaret), String.Empty, 1);

			// From here on, each change to SpeakUnit runs OnSpeakUnitChanged.
			AddRemotelyUndoablePropertyChangedEventHandler(
				() => SpeakUnit,
				OnSpeakUnitChanged);
		}

		private readonly CommandParameterViewModel _moveCaretParameterEditor;

		/// <summary>
		/// When the new unit can move the cursor, the checkbox label is set to match the unit and
		/// the editor is made visible. Otherwise MoveCaret is cleared and the editor is removed.
		/// The Contains checks keep the editor from being added twice or removed when it is absent.
		/// </summary>
		private void OnSpeakUnitChanged(object sender, SpeakUnit e)
		{
			if (SpeakCommandDefinition.CanMoveCaret(this.SpeakUnit))
			{
				switch (this.SpeakUnit)
				{
					case SpeakUnit.Paragraph:
						_moveCaretParameterEditor.Label = StringTranslator.T("Move the cursor to the next paragraph", "Speech");
						break;
					case SpeakUnit.Sentence:
						_moveCaretParameterEditor.Label = StringTranslator.T("Move the cursor to the next sentence", "Speech");
						break;
					case SpeakUnit.Word:
						_moveCaretParameterEditor.Label = StringTranslator.T("Move the cursor to the next word", "Speech");
						break;
					// A unit that CanMoveCaret accepts but that is not Paragraph, Sentence or Word
					// reaches this branch and throws.
					default:
						throw new InvalidOperationException();
				}
				if (!this.Items.Contains(_moveCaretParameterEditor))
					this.Items.Add(_moveCaretParameterEditor);
			}
			else
			{
				// MoveCaret is cleared before the editor is hidden, so a unit without cursor
				// movement never keeps a true value the user can no longer see.
				this.MoveCaret = false;
				if (this.Items.Contains(_moveCaretParameterEditor))
					this.Items.Remove(_moveCaretParameterEditor);
			}
		}

		/// <summary>
		/// For example, Sentence with MoveCaret true gives the translated unit name followed by "
		/// and move the cursor".
		/// </summary>
		[DependsOn(nameof(SpeakUnit), nameof(MoveCaret))]
		public override string Summary
		{
			get
			{
				var summary = EnumTranslator.GetTranslation(SpeakUnit);
				if(MoveCaret)
					summary += " " + StringTranslator.T("and move the cursor", "Speech");
				return summary;
			}
		}
	}

	/// <summary>
	/// Stores the command id through the JavaScript definition helpers and reports its command type
	/// as SpeakCommand.
	/// </summary>
	public class SpeakJavascriptFunctionCommandParametersViewModel : JavaScriptCommandParametersViewModel
	{
		public SpeakJavascriptFunctionCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
		}

		public override string CommandId
		{
			get { return JavaScriptCommandDefinition.GetCommandId(this.Command.Model.Parameters); }
			set
			{
				JavaScriptCommandDefinition.SetCommandId(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("CommandId");
			}
		}

		public override CommandType CommandType => CommandType.SpeakCommand;
	}

	/// <summary>
	/// Shared base for the speak-now commands. The base constructor runs before a derived one, so
	/// these editors are added before the text box that SpeakNowCommandParametersViewModel adds
	/// with the argument 0.
	/// </summary>
	class SpeakNowBaseCommandParametersViewModel : CommandParametersViewModel
	{
		public CommandExecutionType Wait
		{
			get { return SpeakNowCommandDefinitionBase.GetWait(this.Command.Model.Parameters); }
			set
			{
				SpeakNowCommandDefinitionBase.SetWait(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("Wait");
			}
		}

		public bool UseAuditoryVoice
		{
			get { return SpeakNowCommandDefinitionBase.GetUseAuditoryVoice(this.Command.Model.Parameters); }
			set
			{
				SpeakNowCommandDefinitionBase.SetUseAuditoryVoice(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("UseAuditoryVoice");
			}
		}

		public SpeakNowBaseCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			this.AddItem(new WaitCommandParameterEditorViewModel(() => Wait),
				1).Label = StringTranslator.T("Wait for speech to finish", "Speech");
			// On iOS no editor is created for UseAuditoryVoice, so the value stored in the
			// parameters stays as it is.
			if (PlatformUtility.PlatformType != PlatformType.iOS)
			{
				this.AddItem(new CheckBoxCommandParameterEditorViewModel(() => UseAuditoryVoice),
					2).Label = StringTranslator.T("Use audio feedback voice", "Speech");
			}
		}
	}

	class SpeakNowCommandParametersViewModel : SpeakNowBaseCommandParametersViewModel
	{
		public string Text
		{
			get { return SpeakNowCommandDefinition.GetText(this.Command.Model.Parameters); }
			set
			{
				SpeakNowCommandDefinition.SetText(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("Text");
			}
		}

		public SpeakNowCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			this.AddItem(new TextBoxCommandParameterEditorViewModel(() => Text)
				{ Placeholder = StringTranslator.T("Text to speak", "Speech") }, String.Empty, 0);
		}

		/// <summary>
		/// A null Text falls back to the base summary. Any other text, even an empty string, goes
		/// through Truncate(20); for example "Hello" gives "Speak 'Hello'".
		/// </summary>
		[DependsOn(nameof(Text), nameof(Wait), nameof(UseAuditoryVoice))]
		public override string Summary
		{
			get
			{
				if (Text != null)
				{
					return String.Format(StringTranslator.T("Speak '{0}'", "Speech"), Text.Truncate(20));
				}
				return base.Summary;
			}
		}
	}

	public class TimeCommandParametersViewModel : CommandParametersViewModel
	{
		public int Minutes
		{
			get { return TimeCommandDefinitionBase.GetMinutes(this.Command.Model.Parameters); }
			set
			{
				TimeCommandDefinitionBase.SetMinutes(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("Minutes");
			}
		}

		public int Seconds
		{
			get { return TimeCommandDefinitionBase.GetSeconds(this.Command.Model.Parameters); }
			set
			{
				TimeCommandDefinitionBase.SetSeconds(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("Seconds");
			}
		}

		public TimeCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			// Each combo box offers 0 to 59, shown with two digits (5 appears as "05"), and the
			// two are joined by a ":" separator, so the editor limits minutes as well as seconds
			// to 0–59.
			this.AddItem(
				new DualComboBoxCommandParameterEditorViewModel(
					new ComboBoxIntCommandParameterEditorViewModel(
						() => this.Minutes,
						Enumerable.Range(0, 60).Select(x => new NameValueViewModel<int>(x, $"{x:00}")).ToObservableCollection()),
					":",
					new ComboBoxIntCommandParameterEditorViewModel(
						() => this.Seconds,
						Enumerable.Range(0, 60).Select(x => new NameValueViewModel<int>(x, $"{x:00}")).ToObservableCollection())),
					PlatformUtility.PlatformType == PlatformType.iOS ? StringTranslator.T("Time", "Timer") : String.Empty);
		}

		[DependsOn(nameof(Minutes), nameof(Seconds))]
		public override string Summary
		{
			// For example, Minutes 3 and Seconds 7 give "Set timer to 03:07".
			get { return String.Format(StringTranslator.T("Set timer to {0:00}:{1:00}", "Timer"), this.Minutes, this.Seconds); }
		}
	}

	public class ToggleCommandParametersViewModel : GenericIndicatorCommandParametersViewModel
	{
		protected readonly CommandParameterViewModel _toggleActionEditor;

		public ToggleAction ToggleAction
		{
			get { return ToggleCommandDefinition.GetToggleActionType(this.Command.Model.Parameters); }
			set
			{
				ToggleCommandDefinition.SetToggleActionType(this.Command.Model.Parameters, value);
				this.NotifyOfPropertyChange("ToggleAction");
			}
		}

		public ToggleCommandParametersViewModel(CommandViewModel command, string label = "")
			: base(command)
		{
			// The cast throws if the command's definition is not a ToggleCommandDefinition.
			var commandDefinition = (ToggleCommandDefinition) command.Model.CommandDefinition;
			var availableItems = commandDefinition.AvailableToggleActions;
			// In a grid's command list, Unspecified is not offered. The filter is a lazy Where, so
			// the checks below enumerate it again each time.
			if (command.EditingContext.CommandListOwner == CommandListOwners.Grid)
				availableItems = availableItems.Where(a => a != ToggleAction.Unspecified);

			var toggleActionViewModel = new ToggleActionCommandParameterEditorViewModel(() => ToggleAction, availableItems);

			// Each offered action gets its display name from the definition. Single throws unless
			// the editor holds exactly one item with that value.
			if (availableItems.Contains(ToggleAction.Unspecified))
				toggleActionViewModel.Items.Single(x => x.Value == ToggleAction.Unspecified).Name = commandDefinition.ToggleOptionText;
			if (availableItems.Contains(ToggleAction.LeaveTemporarilyOn))
				toggleActionViewModel.Items.Single(x => x.Value == ToggleAction.LeaveTemporarilyOn).Name = commandDefinition.TemporaryOptionText;
			if (availableItems.Contains(ToggleAction.On))
				toggleActionViewModel.Items.Single(x => x.Value == ToggleAction.On).Name = commandDefinition.OnOptionText;
			if (availableItems.Contains(ToggleAction.Off))
				toggleActionViewModel.Items.Single(x => x.Value == ToggleAction.Off).Name = commandDefinition.OffOptionText;

			// With no available actions, no editor is added, _toggleActionEditor stays null and
			// the stored ToggleAction is left untouched.
			if (availableItems.Any())
			{
				// A stored action that is not offered is replaced by the first one offered. For
				// example, a grid command holding Unspecified is rewritten to the first remaining
				// action.
				if (!availableItems.Contains(this.ToggleAction))
					this.ToggleAction = availableItems.First();
				// Only an empty label is replaced with the default "Cell action"; a null label is
				// passed through unchanged.
				if (label == string.Empty)
					label = StringTranslator.T("Cell action", "Grid Editor");

				_toggleActionEditor = this.AddItem(toggleActionViewModel, label, -1);
			}
		}
	}

	public class ToggleSelfClosingCommandParametersViewModel : ToggleCommandParametersViewModel
	{
		public ToggleSelfClosingCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			// In a grid's command list, every editor the base constructors added is removed and
			// the action is fixed to On. The value is written straight to the parameters,
			// bypassing the ToggleAction setter, so no change notification is raised.
			if (command.EditingContext.CommandListOwner == CommandListOwners.Grid)
			{
				// Clear out any items.
				this.Items.Clear();

				// Set our ToggleActionType.
				ToggleCommandDefinition.SetToggleActionType(command.Model.Parameters, ToggleAction.On);
			}
		}

		/// <summary>
		/// Only grid command lists get the fixed self-closing description; other owners keep the
		/// base description.
		/// </summary>
		public override string CommandDescription => this.Command.EditingContext.CommandListOwner == CommandListOwners.Grid
			? StringTranslator.T("Turn self-closing on for the current grid.", "Navigation")
			: base.CommandDescription;
	}

	public class TypeRandomPhraseCommandParametersViewModel : CommandParametersViewModel
	{
		private readonly Modules.GridEditor.ViewModels.GridEditorViewModelBase _gridEditorViewModel;

		public TypeRandomPhraseCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			_gridEditorViewModel = Command.EditingContext.GridEditor;
			// Without a grid editor, no Edit button is added, and _gridEditorViewModel stays null.
			if (_gridEditorViewModel == null)
				return;
			AddItem(new ButtonCommandParameterEditorViewModel(this.Edit,
				StringTranslator.T("Edit", "Workspace"),
				ButtonCommandParameterEditorViewModel.ButtonIcons.Edit));
		}

		/// <summary>
		/// Reachable only through the Edit button, which exists only when a grid editor was found.
		/// The word list is read from the parameters at click time. Because the method is async
		/// void, the button cannot await it.
		/// </summary>
		async void Edit()
		{
			await WordListEditorTabViewModelBase.ShowBrowserWindowViewModel(TypeRandomPhraseCommandDefinition.GetWordList(this.Command.Model.Parameters),
				this._gridEditorViewModel.Parent, this._gridEditorViewModel.EditingContext, null);
		}
	}

	public class PredictConjugationsCommandParametersViewModel : VerbDataCommandParametersViewModel
	{
		/// <summary>
		/// Offers only the two choices from GetPredictConjugationOptions, and passes "Any" as the
		/// translated text to the base.
		/// </summary>
		public PredictConjugationsCommandParametersViewModel(CommandViewModel command) : base(command,
			StringTranslator.T("Any", "Verbs"),
			p => new VerbPartCommandParameterEditorViewModel(p, GetPredictConjugationOptions(command)))
		{
		}

		/// <summary>
		/// A lazy iterator that yields All (VerbPart.Any) followed by the translated Conjugation
		/// entry.
		/// </summary>
		private static IEnumerable<NameValueViewModel<VerbPartAndParticipleTypeData>> GetPredictConjugationOptions(
			CommandViewModel command)
		{
			yield return new NameValueViewModel<VerbPartAndParticipleTypeData>(
				new VerbPartAndParticipleTypeData { VerbPart = VerbPart.Any },
				StringTranslator.T("All", "Verbs"));
			yield return new NameValueViewModel<VerbPartAndParticipleTypeData>(
				new VerbPartAndParticipleTypeData { VerbPart = VerbPart.Conjugation },
				EnumTranslator.GetTranslation(VerbPart.Conjugation));
		}
	}

	public class SetVerbPartCommandParametersViewModel : VerbDataCommandParametersViewModel
	{
		/// <summary>
		/// Same structure as the predict view model, but the options come from GetOptions instead
		/// of the two-item list.
		/// </summary>
		public SetVerbPartCommandParametersViewModel(CommandViewModel command) : base(command,
			StringTranslator.T("Any", "Verbs"),
			p => new VerbPartCommandParameterEditorViewModel(p, GetOptions(command)))
		{
		}
	}

	public struct VerbPartAndParticipleTypeData
	{
		public VerbPart VerbPart { get; set; }
		public string ParticipleType { get; set; }

		/// <summary>
		/// ParticipleType counts only when VerbPart is Participle. For example, {Conjugation, "a"}
		/// equals {Conjugation, null}, while {Participle, "a"} differs from {Participle, "b"}.
		/// </summary>
		public override bool Equals(object obj) => obj is VerbPartAndParticipleTypeData
		                                           && VerbPart == ((VerbPartAndParticipleTypeData) obj).VerbPart
		                                           && (VerbPart != VerbPart.Participle
		                                               || ParticipleType == ((VerbPartAndParticipleTypeData) obj)
		                                               .ParticipleType);

		/// <summary>
		/// The participle type enters the hash only for Participle, so values that Equals treats as
		/// equal also hash alike.
		/// </summary>
		public override int GetHashCode() => HashCodeHelper.HashObjects(VerbPart,
			VerbPart == VerbPart.Participle ? ParticipleType : null);
	}

	/// <summary>
	/// Wraps a verb part and participle type in the data struct, pairing it with a display name.
	/// </summary>
	public class VerbPartAndParticipleTypeViewModel : NameValueViewModel<VerbPartAndParticipleTypeData>
	{
		public VerbPartAndParticipleTypeViewModel(VerbPart verbPart, string participleType, string name) : base(
			new VerbPartAndParticipleTypeData { VerbPart = verbPart, ParticipleType = participleType }, name)
		{
		}
	}
}
