/*
 * Searches and extends the user's My Pictures list for one locale. The locale settings hold pairs
 * of text and picture reference, and the picture files live in a per-language archive folder for
 * the current user. Search runs an exact, case-insensitive match and, when predictive search is
 * on, adds prefix matches with the shortest text first, then materialises the results before
 * passing them to the optional callback. Parse turns a reference into a library symbol or loads
 * the picture bytes from the archive. AddEntry stores new picture data through Add and records the
 * name and reference unless a picture with equal content already matches the name.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.IO;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Text.TextProcessing.Symboliser;
using System.Collections.ObjectModel;
using System.IO;

namespace SyreVan.Grids.Grid3.Framework.Symbols
{
    /// <summary>
    /// A picture search source that searches the user's "My Pictures" collection.
    /// </summary>
    public class MyPicturesPictureSearchSource : IPictureSearchSource, IDisposable
    {
        /// <summary>
        /// Opened in the constructor for the locale's language and released in Dispose.
        /// </summary>
        private readonly IArchiveFolder _picturesArchive;
        private readonly ILocale _locale;

        /// <summary>
        /// Read live from the locale settings, so AddEntry changes the locale's own list.
        /// </summary>
        private Collection<TextReplacement> MyPictures => _locale.Settings.MyPictures;

        /// <inheritdoc />
        public string Name => KnownPictureLibraryIds.MyPictures;

        /// <summary>
        /// Initializes a new instance of the MyPicturesPictureSearchSource class with the specified locale settings.
        /// </summary>
        /// <param name="locale">The ILocale to use.</param>
        public MyPicturesPictureSearchSource(ILocale locale)
        {
            _locale = locale;

            _picturesArchive = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.Pictures, GridApp.User, locale.Settings.Language);
        }

        public void Dispose()
        {
            _picturesArchive.Dispose();
        }

        /// <inheritdoc />
        public IEnumerable<PictureSearchResult> Search(string searchTerm, PredictiveSearch predictiveSearch = PredictiveSearch.Off, Func<PictureSearchResult, bool> processResult = null)
        {
            IEnumerable<PictureSearchResult> results = SearchExact(searchTerm);
            if (predictiveSearch == PredictiveSearch.On)
            {
                results = results.Concat(SearchFuzzy(searchTerm));
            }
            // Materialised so the callback and the caller see the same result objects and each
            // reference is parsed only once.
            results = results.ToArray();
            if (processResult != null)
            {
                foreach (var result in results)
                {
                    // A false return from the callback stops further callbacks, but every result
                    // is still returned.
                    if (!processResult(result))
                    {
                        break;
                    }
                }
            }

            return results;
        }

        private IEnumerable<PictureSearchResult> SearchExact(string searchTerm)
        {
            // The search term is trimmed but the entry text is not; each result keeps the caller's
            // untrimmed term.
            return MyPictures.Where(x => StringComparer.CurrentCultureIgnoreCase.Equals(x.Text, searchTerm.Trim()))
                .Select(r => new PictureSearchResult(searchTerm, Parse(r.Replacement), this));
        }

        private IEnumerable<PictureSearchResult> SearchFuzzy(string searchTerm)
        {
            // Terms of two characters or fewer give no prefix matches: "ca" returns nothing, while
            // "cat" can match "cats".
            if (searchTerm.Length <= 2)
            {
                return Array.Empty<PictureSearchResult>();
            }
            // The entry must be strictly longer than the term, so exact matches are not repeated;
            // shorter entries come first.
            return MyPictures.Where(x => x.Text.Length > searchTerm.Length && x.Text.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase))
                .OrderBy(x => x.Text.Length)
                .Select(x => new PictureSearchResult(x.Text, Parse(x.Replacement), this));
        }

        /// <inheritdoc />
        public ISymbol? Parse(string reference)
        {
            try
            {
                SymbolReference symbolReference = new SymbolReference(reference);
                // An undefined reference falls through and returns null.
                if (symbolReference.IsDefined)
                {
                    if (symbolReference.IsLibraryReference)
                    {
                        return new LibrarySymbol(reference);
                    }
                    else
                    {
                        // A reference that is not a library reference names an entry in the
                        // pictures archive by its symbol id; a missing entry gives null.
                        IArchiveEntry? entry = _picturesArchive.GetEntry(symbolReference.SymbolId);
                        if (entry != null)
                        {
                            using Stream entryStream = entry.Read();
                            // The whole entry is copied into memory so the symbol keeps no archive
                            // stream open; the buffer size is taken from the stream's reported
                            // length.
                            using var outputStream = new MemoryStream((int)entryStream.Length);
                            entryStream.CopyTo(outputStream);
                            return new DataSymbol(outputStream.ToArray(), reference);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while parsing or reading is logged as a warning and yields null
                // instead of throwing.
                Logger.Instance.WarnFormat("Could not load symbol: {0}", ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Adds an entry to the image library.
        /// </summary>
        /// <param name="name">The name of the entry to add.</param>
        /// <param name="symbol">The symbol that represents the entry</param>
        public void AddEntry(string name, ISymbol symbol)
        {
            // Skips adding when a search for the name already returns an image whose content
            // equals the symbol.
            if (!Search(name).Any(r => symbol.ContentEquals(r.Image)))
            {
                var imageReference = Add(name, symbol);
                MyPictures.Add(new TextReplacement { Text = name, Replacement = imageReference });
            }
        }

        public string Add(string name, ISymbol symbol)
        {
            // A symbol without raw data keeps its own reference, and nothing is written to the
            // archive.
            if (symbol is not DataSymbol dataSymbol)
            {
                return symbol.PictureReference;
            }

            if (string.IsNullOrEmpty(name))
            {
                // With no name, the file name from the picture reference is used, or the fixed
                // name mypicture when that reference is empty too.
                name = string.IsNullOrEmpty(symbol.PictureReference) ? "mypicture" : Path.GetFileName(symbol.PictureReference);
            }
            // The extension comes from the data symbol's reference: name "dog" with reference
            // "x/pic.png" becomes "dog.png" before the uniqueness check.
            string ext = Path.GetExtension(dataSymbol.PictureReference);
            name = string.IsNullOrEmpty(name) ? name : FileData.RemoveInvalidChars(name);
            var newName = Path.ChangeExtension(name, ext);
            // Made unique against the full names of existing archive entries, so the new file gets
            // a name not already in the archive; that name is returned as the stored reference.
            newName = CollectionHelper.GetUniqueItemName(newName, false, _picturesArchive.GetEntries().Select((e) => e.FullName));
            using (Stream dataStream = dataSymbol.GetStream())
            {
                _picturesArchive.WriteEntry(dataStream, newName);
            }
            return newName;
        }

        /// <inheritdoc />
        public PictureSearchSourceType SourceType => PictureSearchSourceType.BuiltIn;

        /// <summary>My Pictures has no categories.</summary>
        public IEnumerable<string> GetCategories() => Enumerable.Empty<string>();
    }
}
