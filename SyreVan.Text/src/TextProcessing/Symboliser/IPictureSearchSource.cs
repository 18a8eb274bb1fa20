/*
 * A named picture source that can be searched and can list the categories it knows, together with
 * the enum that classes sources as search or category types.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Text.TextProcessing.Symboliser
{
    public interface IPictureSearchSource
    {
        string Name { get; }

        PictureSearchSourceType SourceType { get; }

        IEnumerable<PictureSearchResult> Search(string searchTerm, PredictiveSearch predictiveSearch = PredictiveSearch.ExactMatch, Func<PictureSearchResult, bool> processResult = null);

        /// <summary>
        /// Returns all categories this PictureSearchSource is aware of.
        /// </summary>
        IEnumerable<string> GetCategories();
    }

    public enum PictureSearchSourceType
    {
        Search,
        Category,
        BuiltIn = Search,
        CategoryIndex = Category, SymbolIndex = Search, SymbolLibrary = Search, PictureLibrary = Search, LocalIndex = BuiltIn,
        /// <summary>
        /// Most names alias Search (0) or Category (1); Keyword and Grid take their own values, 3
        /// and 4.
        /// </summary>
        Name = Search, Keyword = 3, Grid = 4, Image = Search
    }
}
