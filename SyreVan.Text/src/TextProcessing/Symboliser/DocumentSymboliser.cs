using System.Collections.Generic;
using System.Linq;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Text.TextProcessing.Symboliser
{
    public static class DocumentSymboliser
    {
        public static bool Symbolise(this Document document, TextProcessor textProcessor)
        {
            bool anySymbolised = false;
            // Don't use AllTextRuns, as this will include nested collections as intermediate nodes
            foreach (Paragraph paragraph in document.Children)
            {
                for (int i = 0; i < paragraph.Children.Count; i++)
                {
                    if (Symbolise((SymbolRun)paragraph.Children[i], ObjectModel.Controller.Direction.Forwards, textProcessor, false))
                        anySymbolised = true;
                }
            }
            return anySymbolised;
        }

        internal static bool Symbolise(SymbolRun symbolRun, ObjectModel.Controller.Direction direction, TextProcessor textProcessor, bool clearMissingSymbols)
        {
            if (string.IsNullOrWhiteSpace(symbolRun.Text))
                return false;
            // progressively take multiple words to try and get a symbol
            List<SymbolRun> currentRuns = new List<SymbolRun>();
            for (int detectionLength = 4; detectionLength > 0; detectionLength--)
            {
                currentRuns.Clear();
                currentRuns.Add(symbolRun);
                int resultLength = 1;
                if (detectionLength > 1)
                {
                    foreach (SymbolRun sibling in symbolRun.GetSiblings(direction))
                    {
                        string siblingText = sibling.Text;
                        if (!string.IsNullOrWhiteSpace(siblingText))
                        {
                            currentRuns.Add(sibling);
                            resultLength++;
                            if (resultLength == detectionLength)
                                break;
                        }
                        else if (siblingText == " ")
                        {
                            // ignore whitespace between words - don't increment resultLength
                            currentRuns.Add(sibling);
                        }
                        else
                        {
                            break;
                        }
                    }
                    detectionLength = resultLength;
                }
                if (direction == ObjectModel.Controller.Direction.Backwards)
                {
                    currentRuns.Reverse();
                }
                if (Symbolise(currentRuns, textProcessor, clearMissingSymbols && detectionLength == 1))
                    return true;
            }
            return false;
        }

        internal static bool Symbolise(List<SymbolRun> currentRuns, TextProcessor textProcessor, bool clearMissingSymbols)
        {
            ISymbol symbol = SuggestSymbol(string.Join(string.Empty, currentRuns.Select(r => r.Text).ToArray()), textProcessor, out bool smallWord);
            SymbolRun firstRun = currentRuns.First();
            if (symbol == null || smallWord)
            {
                if(clearMissingSymbols)
                {
                    // If there's an accented character with no symbol (Ç has no symbol),
                    // reduce the search to the unaccented character and add the accent to the remaining text
                    foreach (var unsymbolised in firstRun.Children.Skip(1).Reverse().ToArray())
                    {
                        firstRun.Children.Remove(unsymbolised);
                        var newRun = new ObjectModel.SymbolRun();
                        newRun.Children.Add(unsymbolised);
                        newRun.Symbol = SuggestSymbol(newRun.Text, textProcessor, out bool _);
                        firstRun.Parent.Children.Insert(firstRun.Parent.Children.IndexOf(firstRun) + 1, newRun);
                    }
                    firstRun.Symbol = symbol = SuggestSymbol(firstRun.Text, textProcessor, out bool _);
                }
                return smallWord;
            }
            firstRun.Symbol = symbol;
            // Remove whitespace from the end (it can't be removed in the middle)
            for (int i = currentRuns.Count - 1; i > 0; i--)
            {
                if (!string.IsNullOrWhiteSpace(currentRuns[i].Text))
                    break;
                currentRuns.RemoveAt(i);
            }
            // Try to restrict to one symbolrun
            if (currentRuns.Count > 1)
            {
                DocumentController.MergeSymbolRuns(currentRuns);
            }
            return true;
        }

        // Note smallWord doesn't do anything unless it finds a symbol
        // If it finds a symbol, it shows it if the caller is trying to find a particular symbol, but returns null if the caller is creating symbolised sentences
        private static ISymbol SuggestSymbol(string text, TextProcessor textProcessor, out bool smallWord)
        {
            smallWord = textProcessor.SmallWordList != null && textProcessor.SmallWordList.ContainsKey(text.Trim());
            return (smallWord) ? null : textProcessor.PictureSearchService.SearchOne(text, textProcessor.TextProcessorOptions.CensorSymbols);
        }
    }
}
