/*
 * Decides whether auto-complete applies to a grid and shapes the prediction list for it.
 * AddCurrentWordIfNecessary keeps the first suggestion in front and inserts the typed word second
 * as a Replace suggestion, so the word stays reachable when the visible prediction cells would not
 * show it; later copies of the word are dropped. Auto-complete needs the user's AutoComplete
 * setting, a workspace that offers auto-replace, and at least three prediction cells.
 * CanAutoComplete also requires a background prediction and a Replace insert as the paginator's
 * first item.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SyreVan.Text;
using SyreVan.Text.TextProcessing.Grammar;


namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;

public static class AutoCompleteHelper
{
    public static IEnumerable<PredictionCellContent> AddCurrentWordIfNecessary(string currentWord,
        IEnumerable<PredictionCellContent> suggestions,
        IGridViewer gridViewer)
    {
        var gridCommandSource = gridViewer.Grid.Model.Grid;
        // Grids whose prediction source includes text completions get the list back unchanged.
        if (gridCommandSource.PredictionSource is GridPredictionSource.Grid_with_Text_Completions 
            or GridPredictionSource.Text_Completions_only)
        {
            return suggestions;
        }

        var firstItemIfCompletion = suggestions.FirstOrDefault();

        // Nothing is added for a blank word, an empty list or disabled auto-complete. Nothing is
        // added either when the word already appears among the cells shown.
        if (string.IsNullOrWhiteSpace(currentWord) || firstItemIfCompletion == null || !IsAutoCompleteEnabled(gridViewer) 
                                                  || IsCurrentWordVisible(currentWord, suggestions, GetPredictionCellCount(gridViewer.Grid), gridViewer.GridSet.CultureInfo))
        {
            return suggestions;
        }
        
        var comparer = gridViewer.GridSet.Locale.GetStringComparer(true, true);
        var symbol = gridViewer.GridSet.Settings.ShowSymbols ? gridViewer.GridSet.Locale.PictureSearch.SearchOne(currentWord, GridApp.User.Settings.SymbolSettings.Censored) : null;
        IEnumerable<PredictionCellContent> currentWordPrediction = 
        [
            firstItemIfCompletion,
            new PredictionCellContent(TextBase.FromString(currentWord, symbol), null, Storage.PlugIns.Framework.Workspace.InsertAutoContentType.Replace, gridViewer.GridSet.TextProcessor)
        ];
        // Example with 3 cells, suggestions [help, hello, hero, he] and current word "he": only 2
        // are counted as visible, so "he" is hidden. The result is [help, he, hello, hero], with
        // the trailing "he" removed because it is equal under the locale comparer.
        return currentWordPrediction.Concat(suggestions.Skip(1).Where(x => comparer.Compare(x.Text.Text, currentWord) != 0));

    }

    /// <summary>
    /// Counts cells whose content is an AutoContent cell of subtype Prediction. Both auto-complete
    /// checks depend on this count.
    /// </summary>
    private static int GetPredictionCellCount(GridViewModel grid) => grid.Cells.Select(c => c.Content).
        Where(c => c.CellType == CellType.AutoContent).
        Where(c => c.CellSubType == "Prediction").Count();

    public static bool IsAutoCompleteEnabled(IGridViewer gridViewer)
    {
        var predictionWorkspace = gridViewer.CurrentWorkspacePlugIn;
        return GridApp.User.Settings.DictionarySettings.AutoComplete &&
           predictionWorkspace is {IsAutoReplaceAvailable: true} && 
               (GetPredictionCellCount(gridViewer.Grid) >= 3);
    }

    public static bool CanAutoComplete(IGridViewer gridViewer, PredictionType predictionType)
    {
        if (!IsAutoCompleteEnabled(gridViewer))
        {
            return false;
        }

        if (predictionType != PredictionType.Background)
        {
            return false;
        }

        var source = gridViewer.Grid.AutoContentPaginators.Single(x => x.AutoContentType == "Prediction").Source;
        var predictionCellContents = source.GetItems(out _);
        if (predictionCellContents == null)
        {
            return false;
        }

        var firstSuggestion = predictionCellContents.OfType<PredictionCellContent>().FirstOrDefault();
        return firstSuggestion != null && firstSuggestion.InsertType == InsertAutoContentType.Replace;
    }

    private static bool IsCurrentWordVisible(string currentWord, IEnumerable<PredictionCellContent> suggestions, int predictionCellCount, CultureInfo cultureInfo)
    {
        // With more suggestions than cells, one cell fewer is counted as visible. For example, 4
        // cells and 6 suggestions check the first 3, while 4 cells and 4 suggestions check all 4.
        int count = suggestions.Count() > predictionCellCount ? predictionCellCount - 1 : predictionCellCount;
        return suggestions.Take(count).Any(x => cultureInfo.CompareInfo.Compare(x.Text.Text, currentWord) == 0);
    }
}
