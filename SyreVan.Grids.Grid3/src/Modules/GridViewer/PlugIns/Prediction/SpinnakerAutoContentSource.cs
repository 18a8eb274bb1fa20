/*
 * Feeds prediction suggestions to an always-visible auto-content cell with automatic More enabled.
 * UpdateSuggestions replaces the whole suggestion list and raises the auto-content change.
 * GetItems returns that list as it stands, and GetCommands turns a pressed suggestion into one
 * command that inserts its text. Before the first update the list is empty, so no cells are
 * produced.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

using AutoContentCells = SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells;
using WorkspaceCommands = SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
	internal class SpinnakerAutoContentSource : AutoContentSource
	{
		private List<CellContent> _suggestions = new List<CellContent>();

		public override Boolean AlwaysVisible
		{
			get { return true; }
		}

		public override Boolean IsAutomaticMoreEnabled
		{
			get { return true; }
		}

		public override AutoContentInfoDefinitionBase CellInfo
		{
			get { return AutoContentCells.SpinnakerAutoContentInfo.Instance; }
		}

		public void UpdateSuggestions(List<CellContent> suggestions, bool allowRaiseTargetsAvailableEvent = true)
		{
			// The caller's list reference is stored, not copied, so the same list object is what
			// GetItems later returns.
			_suggestions = suggestions;
			RaiseAutoContentChanged(true, allowRaiseTargetsAvailableEvent: allowRaiseTargetsAvailableEvent);
		}

		public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
		{
			// This source never supplies a separate last-page item.
			optionalLastPageItem = null;
			return _suggestions;
		}

		public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
		{
            var insertSuggestionCommand = new Command(WorkspaceCommands.InsertAutoContentCommandDefinition.Instance);
			WorkspaceCommands.InsertAutoContentCommandDefinition.SetAutoContentSource(insertSuggestionCommand.Parameters, SyreVan.Grids.Storage.Services.Telemetry.UtteranceCommandType.UtteranceInsertPrediction);
            // The text comes from both caption and image, and the command is tagged for telemetry
            // as an inserted prediction and marked as plain text insertion.
            var text = DocumentController.CreateTextBase(cellContent.Caption, cellContent.Image);
            WorkspaceCommands.InsertAutoContentCommandDefinition.SetInsertTextType(insertSuggestionCommand.Parameters, WorkspaceCommands.InsertAutoContentType.Text);
            WorkspaceCommands.GrammarCommandDefinition.SetText(insertSuggestionCommand.Parameters, TextUtility.AddTrailingSpace(text)); //ensure the inserted suggestion has a trailing space		

			yield return insertSuggestionCommand;
		}

		public static CellContentBase CreateSampleContent(int index)
		{
			// For example, index 3 gives the translated form of "Suggestion 3" with the prediction
			// symbol.
			return new CellContent(String.Format(StringTranslator.T("Suggestion {0}", "Auto Content"), index), new LibrarySymbol("[GRID3X]predict.wmf"));
		}
	}
}
