/*
 * Puts the expansion of an abbreviation ahead of the prediction suggestions. When the language's
 * expansion table has a replacement for the typed word, a Replace-type cell for that replacement
 * is prepended; otherwise the suggestions are returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Text.TextProcessing;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;

static class AbbreviationExpansionHelper
{
    public static IEnumerable<PredictionCellContent> AddAbbreviation(IEnumerable<PredictionCellContent> suggestions, string word, UserLanguage language, Func<string, ISymbol> getSymbol, TextProcessor textProcessor)
    {
        if (string.IsNullOrWhiteSpace(word))
        {
            return suggestions;
        }
        var replacementWord = language.AbbreviationExpansions.GetReplacementWord(word);
        if(replacementWord == null) { return suggestions; }
        IEnumerable<PredictionCellContent> firstSuggestion = 
            [
                new PredictionCellContent(DocumentController.CreateTextBase(replacementWord, getSymbol(replacementWord)), null, 
                                          Storage.PlugIns.Framework.Workspace.InsertAutoContentType.Replace, textProcessor)
            ];
        // The replacement comes first and the original suggestions follow in their order. Concat
        // is deferred, so nothing is enumerated until the caller reads the result.
        return firstSuggestion.Concat(suggestions);
    }
}
