/*
 * Maps each prediction and word-list command to one call on the PredictionPlugIn, registering one
 * delegate per command definition when the handler is constructed. Every delegate is asked to run
 * on the calling thread and receives the plug-in, the execution context and a parameter
 * dictionary. From these it pulls typed arguments through static helpers on the command
 * definitions. Registration happens only in the constructor, so the set of handled commands is
 * fixed once the handler exists, including the one guarded by a feature flag.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
	/// <summary>
	/// Adds no members beyond its constructor, which fills in the table of command implementations.
	/// </summary>
	public class PredictionCommandHandler
		: PlugInCommandHandlerBase<PredictionPlugInDefinition, PredictionPlugIn>
	{
		/// <summary>
		/// C# runs the base constructor with the definition first, so every registration below is
		/// made on an already constructed base.
		/// </summary>
		public PredictionCommandHandler(PredictionPlugInDefinition plugInDefinition)
			: base(plugInDefinition)
		{
			base.AddCommandImplementation(PredictCompletionsCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				plugIn.PredictWordCompletion();
			});
			base.AddCommandImplementation(PredictThisCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				// The word list and the action to apply to it both come from this command's own
				// parameters.
				plugIn.PredictThis(PredictThisCommandDefinition.GetWordList(parameters), PredictThisCommandDefinition.GetWordListAction(parameters));
			});
			base.AddCommandImplementation(PredictSpelledLikeCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				// Spelled-like and sounds-like share PredictSpellings; only the PredictionType
				// argument differs between the two commands.
				plugIn.PredictSpellings(PredictionType.SpelledLike);
			});
			base.AddCommandImplementation(PredictSoundsLikeCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				plugIn.PredictSpellings(PredictionType.SoundsLike);
			});
			base.AddCommandImplementation(PredictSymbolsCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				plugIn.PredictSymbols();
			});
			base.AddCommandImplementation(PredictConjugationsCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				// The verb state read from the parameters is merged with wildcards first, so the
				// plug-in receives the merged state, not the raw one.
				plugIn.PredictConjugations(VerbMorphologyCommandDefinition.MergeWithWildcards(VerbDataCommandDefinitionBase.GetVerbState(parameters)));
			});
			base.AddCommandImplementation(ChangeWordListCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				// The word list is read twice from the same parameters: once as the list to switch
				// to, and once to build the indicator state key for that list.
				plugIn.ChangeWordList(ChangeWordListCommandDefinition.GetWordList(parameters), PredictionPlugIn.CreateChangeWordListIndicatorStateKey(ChangeWordListCommandDefinition.GetWordList(parameters)));
			});
			base.AddCommandImplementation(RevertToGridWordListCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				// Reverting takes the list stored on the current grid's model instead of a
				// parameter, and builds its indicator key from the indicator-enabled flag rather
				// than from the list.
				plugIn.ChangeWordList(context.GridViewer.Grid.Model.Grid.WordList, PredictionPlugIn.CreateRevertWordListIndicatorStateKey(IndicatorCommandDefinition.GetIndicatorEnabled(parameters)));
			});
			base.AddCommandImplementation(ClearWordListCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				// Clearing is expressed as an UnToggle delete at the Grid location with no item
				// index, unlike the delete toggle further down, which passes one.
				plugIn.DeleteFromWordList(ToggleAction.UnToggle, DeleteFromWordListLocation.Grid);
			});
			base.AddCommandImplementation(AddToWordListToggleCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				// This is the only delegate that hands the context itself to the plug-in. Like the
				// item-index commands below, it reads its arguments from
				// context.Command.Parameters rather than from the parameters argument.
				plugIn.AddToWordList(context, ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters), AddToWordListToggleCommandDefinition.GetLocation(context.Command.Parameters), AddToWordListToggleCommandDefinition.GetItemIndex(context.Command.Parameters), AddToWordListToggleCommandDefinition.GetInsertAction(context.Command.Parameters), AddToWordListToggleCommandDefinition.GetUnit(context.Command.Parameters));
			});
			base.AddCommandImplementation(InsertWordAutoContentCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				plugIn.InsertWordListItem(InsertWordAutoContentCommandDefinition.GetItemIndex(context.Command.Parameters), InsertWordAutoContentCommandDefinition.GetAction(context.Command.Parameters));
			});
			base.AddCommandImplementation(DeleteWordListItemToggleCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				plugIn.DeleteFromWordList(ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters), DeleteWordListItemToggleCommandDefinition.GetLocation(context.Command.Parameters), DeleteWordListItemToggleCommandDefinition.GetItemIndex(context.Command.Parameters));
			});
			base.AddCommandImplementation(DeleteWordAutoContentCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				plugIn.DeleteWordListItem(DeleteWordAutoContentCommandDefinition.GetItemIndex(context.Command.Parameters));
			});
			base.AddCommandImplementation(SaveGridsetCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
			{
				// Takes no arguments from the command; the plug-in decides what to save.
				plugIn.SaveGridSet();
			});
			// The flag is checked once, at construction, so a handler built while it is off never
			// registers GenerateSpinnakerSuggestions, even if the flag is turned on later.
			if (GridFeatures.IsEnabled(FeatureFlags.Spinnaker))
			{
				base.AddCommandImplementation(GenerateSpinnakerSuggestionsCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate (PredictionPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters)
				{
					plugIn.GenerateSpinnakerSuggestions();
				});
			}
		}
	}
}
