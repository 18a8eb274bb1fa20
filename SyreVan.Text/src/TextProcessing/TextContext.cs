/*
 * Adds to the plain-text word and sentence analysis the document object it was taken from, so word
 * positions can be mapped back to SymbolRun nodes. Indices from the analysis go to GetChildAtIndex
 * with ItemAfter, and GetAncestor finds the run that holds that child. A second analysis, which
 * treats punctuation as part of the word, is built only when first requested and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Text.TextProcessing
{
    public partial class TextContext : TextContextAnalysis
    {
        private readonly TextBase _text;
        private TextContextAnalysis _punctuationContext;

        public TextBase Text
        {
            get { return _text; }
        }

        public SymbolRun CurrentSymbolRun
        {
            get
            {
                // If the text is itself a run, it is returned directly. Otherwise the run holding
                // the character just after the word start is used.
                return _text is SymbolRun
                    ? (SymbolRun) _text
                    : _text.GetChildAtIndex(_wordStart, GetInsertionPointRequest.ItemAfter).GetAncestor<SymbolRun>();
            }
        }

        public IEnumerable<SymbolRun> PreviousSymbolRuns
        {
            get
            {
                // Maps every index from sentence start up to word start to its run. It drops nulls
                // and whitespace-only runs, and removes duplicates because one run covers many
                // indices.
                return
                    Enumerable
                        .Range(_sentenceStart, _wordStart - _sentenceStart)
                        .Select(i => _text.GetChildAtIndex(i, GetInsertionPointRequest.ItemAfter).GetAncestor<SymbolRun>())
                        .Where(x => x != null && !string.IsNullOrWhiteSpace(x.Text))
                        .Distinct();
            }
        }

        public TextContextAnalysis PunctuationContext
        {
            get { return _punctuationContext ?? (_punctuationContext = new TextContextAnalysis(_plainText, _insertionPoint, true, _selectionAnchor)); }
        }
    }
}
