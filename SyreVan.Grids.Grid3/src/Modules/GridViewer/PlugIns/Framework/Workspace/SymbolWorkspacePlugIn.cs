/*
 * Base for workspace plug-ins whose writing area is a symbol text box held in a lazily created
 * core of type TC. The core's controller supplies the text context, suggestions and auto-replace
 * availability. Its character, insertion-point and before-command events are wired up when the
 * core is first built. An insertion-point change calls RaiseTextChanged and then sets the shift
 * indicator from the automatic capitalisation mode. The TextChanged handler refreshes chat
 * telemetry, grammar cells at sentence starts and the select-text indicator. Text is added on the
 * UI thread, and selected ranges, words or sentences are copied out by trimming a clone of the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Settings;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.Controls.Interfaces;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
	public abstract class SymbolWorkspacePlugIn<TC> : WorkspacePlugIn where TC : SymbolWorkspaceCore
	{
		private Lazy<ISecondaryDisplayService> _secondaryDisplayService;
		/// <summary>
		/// Null when no telemetry service is registered at construction, so the chat telemetry call
		/// below is skipped rather than resolved.
		/// </summary>
		private Lazy<IGridTelemetryService> _telemetryService;

		protected SymbolWorkspacePlugIn(IPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
		{
			_secondaryDisplayService = new Lazy<ISecondaryDisplayService>(() => ServiceContainer.GlobalInstance.GetService<ISecondaryDisplayService>());
			_telemetryService = ServiceContainer.GlobalInstance.GetServices<IGridTelemetryService>().Any() ? new Lazy<IGridTelemetryService>(() =>  ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>()):null;
			AddDisposableEventHandler(e => TextChanged += e, e => TextChanged -= e, OnTextChanged);
		}

		/// <summary>
		/// Reads the current workspace plug-in's context, which need not be this plug-in's; nothing
		/// happens while no grid is shown.
		/// </summary>
		private void OnTextChanged(object sender, EventArgs e)
		{
			if (GridViewer.Grid != null)
			{
				Controller controller = Core.SymbolTextBox.Controller;
				TextContext context = GridViewer.CurrentWorkspacePlugIn.Context;

				if (this.GridViewer.CurrentWorkspacePlugIn is ChatPlugIn)
				{
					_telemetryService?.Value.OnChatwritingAreaTextChanged(context?.Text?.Text);
				}

				// Grammar cells follow the text here only at the start of a sentence, which is
				// also where a verb state reset requested through
				// GrammarHelper.InitializeVerbState takes effect, provided the locale has a
				// verber.
				if (context?.IsAtStartOfSentence == true)
				{
					GrammarHelper.TextTyped(this.GridViewer);
				}
				// Red while a selection anchor exists, green otherwise.
				GridViewer.SetIndicatorStatus(SelectTextCommandDefinition.Instance, controller.SelectionAnchor.HasValue ? IndicatorStatus.Red : IndicatorStatus.Green);
			}
		}


		/// <summary>
		/// When this is false, SetShiftStateFromInsertionPoint leaves the shift indicator alone.
		/// </summary>
		public override bool CanRecord { get { return TextEventDisablingTokenSource.IsEnabled; } }

		public override TextContext Context { get { return Core.SymbolTextBox.Controller.Context; } }
		public override IEnumerable<TextBase> GetSuggestions(int maxSuggestions, IEnumerable<string> except, bool alwaysKeepFirstSuggestion, IEqualityComparer<string> comparer)
		{
			return TextProcessor.GetSuggestions(Context, CapitalisationHelper.GetCapitalisationStatus(GridViewer), maxSuggestions, except, alwaysKeepFirstSuggestion, comparer);
		}

		private TC _core;
		/// <summary>
		/// Created on first access and registered with AddDisposable, so any member that touches
		/// Core builds the text box and wires its events on first use.
		/// </summary>
		internal TC Core { get { return _core ?? (_core = AddDisposable(CreateCore())); } }

		public override bool IsAutoReplaceAvailable { get { return Core.SymbolTextBox.Controller.CanAutoComplete; } }

		protected virtual bool AllowTextAlignment { get { return false; } }

		protected override bool _canSpeakAsYouType { get { return true; } }

		protected virtual AutomaticCapitalisation AutomaticCapitalisation { get { return AutomaticCapitalisation.Sentence; } }

		internal DisablingTokenSource TextEventDisablingTokenSource { get; } = new DisablingTokenSource();

		protected virtual TC CreateCore()
		{
			// TC needs a public constructor taking the text processor; without one
			// Activator.CreateInstance throws MissingMethodException.
			TC core = Activator.CreateInstance(typeof(TC), GridViewer.GridSet.TextProcessor) as TC;

			core.IsEnabled = true;
			core.SymbolTextBox.AllowTextAlignment = AllowTextAlignment;
			// Handlers are attached once per core, because the Core getter calls CreateCore only
			// while _core is still null.
			AddDisposableEventHandler<EventHandler<CharacterEventArgs>>(h => core.SymbolTextBox.Controller.CharacterTyped += h, h => core.SymbolTextBox.Controller.CharacterTyped -= h, OnCharacterTyped);
			AddDisposableEventHandler(h => core.SymbolTextBox.Controller.InsertionPointChanged += h, h => core.SymbolTextBox.Controller.InsertionPointChanged -= h, OnInsertionPointChanged);
			AddDisposableEventHandler(h => core.SymbolTextBox.Controller.OnBeforeCommandExecuted += h, h => core.SymbolTextBox.Controller.OnBeforeCommandExecuted -= h, OnControllerBeforeCommandExecuted);
			return core;
		}

		/// <summary>
		/// Runs for each insertion-point move of the controller: RaiseTextChanged runs before the
		/// shift state is recomputed.
		/// </summary>
		internal void OnInsertionPointChanged(object sender, EventArgs e)
		{
			RaiseTextChanged();
			SetShiftStateFromInsertionPoint();
		}

		private void SetShiftStateFromInsertionPoint()
		{
			// Ignore leaves the shift indicator untouched, whereas Off below actively unshifts it.
			if (AutomaticCapitalisation == AutomaticCapitalisation.Ignore || !CanRecord)
				return;

			IndicatorStatus shiftState = GridViewer.ShiftState;
			// A locked shift is never overridden by automatic capitalisation.
			if (shiftState == IndicatorStatus.Locked)
				return;

			bool setShifted;
			switch (AutomaticCapitalisation)
			{
				case AutomaticCapitalisation.Sentence:
					setShifted = Core.SymbolTextBox.Controller.Context.IsAtStartOfSentence;
					break;

				case AutomaticCapitalisation.Word:
					setShifted = Core.SymbolTextBox.Controller.Context.IsAtStartOfWord;
					break;
				
				case AutomaticCapitalisation.Off:
					setShifted = false;
					break;
				
				default:
					throw new ArgumentOutOfRangeException();
			}

			IndicatorStatus newShiftState = setShifted ? IndicatorStatus.Shifted : IndicatorStatus.Unshifted;
			// Only a real change is sent: Unshifted at a sentence start becomes Shifted, but an
			// already Shifted indicator there is not set again.
			if (shiftState != newShiftState)
				GridViewer.SetIndicatorStatus(ToggleShiftCommandDefinition.Instance, newShiftState, this);
		}

		/// <summary>
		/// Typed events speak the replacement text; insertion-point events feed the second screen
		/// when it can be used.
		/// </summary>
		private void OnCharacterTyped(object sender, CharacterEventArgs e)
		{
			if (Core.IsEnabled)
			{
				if (e.EventType == CharacterEventType.Typed)
				{
					SpeakAsYouType(TextBase.FromString(e.TextReplacement));
				}
				else if (e.EventType == CharacterEventType.InsertionPointChanged && CanUseSecondScreen)
				{
					// A blank document clears the secondary display instead of sending text.
					if (String.IsNullOrWhiteSpace(GetText().Text))
						_secondaryDisplayService.Value.Clear(false);
					else if (AllowSpeakAsYouType)
					{
						// Because && binds before ||, text is sent when SpeakLetters is on, or
						// when SpeakWords is on and the current word is empty.
						if (string.IsNullOrWhiteSpace(Context.CurrentWord) && GridApp.User.Settings.SpeechSettings.SpeakWords || GridApp.User.Settings.SpeechSettings.SpeakLetters)
						{
							SendTextToSecondScreen();
						}
					}
				}
			}	
		}

		private void SendTextToSecondScreen()
		{
			_secondaryDisplayService.Value.SendText(Context.Text, Context.Text, MoveInsertionPointUnit.Word, new WordIndexChange(Context.Text.Text.Length), new SyreVan.Grids.Grid3.Framework.Speech.SpeechLanguageOptions(this.GridViewer), 50);
		}

		internal void SpeakAsYouType(TextBase text)
		{
			// The document up to the insertion point is passed as the text preceding the new text.
			SpeakAsYouType(Core.SymbolTextBox.Document.Substring(0, Core.SymbolTextBox.Controller.InsertionPoint), text);
		}

		private WordListAutoContentSource GetWordListAutoContentSource()
		{
			// Null when no word-list source is among the paginators; more than one throws
			// InvalidOperationException.
			return GridViewer.Grid.AutoContentPaginators.Select(p => p.Source).OfType<WordListAutoContentSource>().SingleOrDefault();
		}

		/// <summary>
		/// Gets the document shown in the text area.
		/// </summary>
		public Document GetText()
		{
			return Core.SymbolTextBox.Document;
		}

		internal override TextBase CloneSelectedText(AddToWordListUnit unit)
		{
			int start;
			int end;

			SymbolTextBoxViewModel textBox = Core.SymbolTextBox;
			// A selection takes precedence over unit; Min and Max order the range because the
			// anchor may lie on either side of the insertion point.
			if (textBox.Controller.SelectionAnchor.HasValue)
			{
				start = Math.Min(textBox.Controller.InsertionPoint, textBox.Controller.SelectionAnchor.Value);
				end = Math.Max(textBox.Controller.InsertionPoint, textBox.Controller.SelectionAnchor.Value);
			}
			else
			{
				TextContext context = textBox.Controller.Context;
				switch (unit)
				{
					case AddToWordListUnit.All:
						start = 0;
						end = context.Length;
						break;

					case AddToWordListUnit.Sentence:
						start = context.SentenceStartInsertionPoint;
						end = context.SentenceEndInsertionPoint;
						break;

					case AddToWordListUnit.Word:
						start = context.WordStartInsertionPoint;
						end = context.WordEndInsertionPoint;
						// An empty word range means there is no current word, so the word before
						// it is taken: the trimmed text before the word start gives the end and
						// the previous word break the start; e.g. with word start 12 in "hello
						// world ", the trimmed text is "hello world" and the range ends at 11.
						if (start == end)
						{
							string beforeInsertionPointTrimmed = textBox.Document.Text.Substring(0, context.WordStartInsertionPoint).TrimEnd();
							start = BreakFinder.GetNextBreak(beforeInsertionPointTrimmed, beforeInsertionPointTrimmed.Length, Direction.Previous, MoveInsertionPointUnit.Word);
							end = beforeInsertionPointTrimmed.Length;
						}
						break;

					default:
						throw new ArgumentOutOfRangeException("unit");
				}
			}
			return CloneSelectedText(start, end);
		}

		/// <summary>
		/// Returns a clone of the document trimmed to the range from start up to end.
		/// </summary>
		private TextBase CloneSelectedText(int start, int end)
		{
			Document document = Core.SymbolTextBox.Document.Clone() as Document;
			int length = document.Text.Length - end;
			// The tail goes before the head so that start still points at the same character; e.g.
			// length 20, start 5, end 12 deletes 8 from 12, then 5 from 0, leaving 7 characters.
			if (length > 0)
				DocumentController.Delete(document, end, length);
			if (start > 0)
				DocumentController.Delete(document, 0, start);
			return document;
		}

		internal string AddText(TextBase text, bool stripFormatting, bool enablePrediction, bool verbatim = false)
		{
			// Empty text inserts nothing and returns an empty string.
			if (text.Text.Length == 0)
				return string.Empty;
			text = text.Clone();
			if (stripFormatting)
			{
				text.SetTextStyle(Core.SymbolTextBox.Controller.TextStyle, stripFormatting);
				// A null controller alignment falls back to the default value of its type.
				text.SetParagraphAlignment(Core.SymbolTextBox.Controller.TextAlignment.GetValueOrDefault(), true);
			}

			return ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
			{
				// With prediction disabled a disabling token is held for the insert; otherwise the
				// using statement receives null, which C# allows and which disposes nothing.
				using (enablePrediction ? null : _predictionDisablingTokenSource.GetDisablingToken())
				{
					return Core.SymbolTextBox.Controller.Insert(text, verbatim);
				}
			});
		}

		internal void SymboliseWord(CommandExecutionContext context, ISymbol symbol, bool clear)
		{
			SymbolTextBoxViewModel textBox = Core.SymbolTextBox;

			string wordToSymbolise;
			SymbolRun currentSymbol;
			// The returned type decides below whether the previous symbol is replaced or the
			// current one set.
			InsertAutoContentType? currentWordType = PredictionPlugIn.GetCurrentWordFromTextContext(textBox.Controller.Context, out wordToSymbolise, out currentSymbol);

			// Without a given symbol, and unless clearing, the result after the one the word
			// already shows is chosen, so repeated calls cycle: with results A, B, C a word
			// showing B gets C, and one showing C gets A, because the loop stops before the last
			// index.
			if (symbol == null && !clear)
			{
				// The selected text is searched when there is one, otherwise the word found above.
				List<PictureSearchResult> pictureSearchResults = GridViewer.GridSet.TextProcessor.PictureSearchService.Search(textBox.Controller.Context.SelectedText ?? wordToSymbolise, PredictiveSearch.ExcludeOptional).ToList();

				PictureSearchResult pictureSearchResult = pictureSearchResults.FirstOrDefault();
				for (int i = 0; i < pictureSearchResults.Count - 1; i++)
				{
					if (pictureSearchResults[i].Image.ContentEquals(currentSymbol?.Symbol))
					{
						pictureSearchResult = pictureSearchResults[i + 1];
						break;
					}
				}
				if (pictureSearchResult != null)
				{
					symbol = pictureSearchResult.Image;
				}
			}

			if (currentWordType == InsertAutoContentType.PreviousWord)
				textBox.Controller.ReplacePreviousSymbol(symbol);
			else
				textBox.Controller.SetSymbol(symbol);

		}

		public override SymbolTextBlockViewModel CreateTextBlockViewModel()
		{
			return new SymbolTextBlockViewModel(Core.SymbolTextBox.Document.Clone() as Document) { ShowSymbols = Core.SymbolTextBox.ShowSymbols };
		}

		public override double GetFontSize()
		{
			return Core.FontSize;
		}

		public override void Activated()
		{
			base.Activated();
			// Brings TextChanged handling and the shift state in line with the insertion point as
			// it stands on activation.
			OnInsertionPointChanged(null, null);
		}

		private void OnControllerBeforeCommandExecuted(object sender, EventArgs e)
		{
			// Before each controller command, the id of its last action is pushed to the
			// prediction plug-in's undo state; with no id nothing is pushed.
			string id = Core.SymbolTextBox.Controller.PeekIdLastAction();
			if (id != null)
			{
				GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>().PushUndoState(id);
			}
		}
	}
}
