/*
 * Holds one language's resources, read from an archive folder, and builds most of them lazily on
 * first access: picture search sources, picture categories, sound names, and verb and noun data.
 * Every lookup goes through GetRedirectedFolder, which reads a redirects index once and can hand a
 * folder path over to another locale. That way resources can come from a different language while
 * Name stays this one. GetSettings adds a per-user language section on first use and seeds it from
 * this locale's newuser folder. The lazily built values are cached in fields for the object's
 * lifetime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.SmallWords;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Symbols.Indexing;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Text;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Xml.Serialization;
using Path = System.IO.Path;

namespace SyreVan.Grids.Grid3.Framework.Locales
{
    public class Locale : ILocale
    {
        private readonly IArchiveFolder _archiveFolder;
        /// <summary>
        /// Guards the check-and-add in GetSettings so callers on this instance can't add the same
        /// language section twice.
        /// </summary>
        private readonly object _languagesLock = new object();
        private IPictureSearchService _pictureSearch;
        private Dictionary<string, IPictureSearchSource[]> _pictureCategories;
        private SingleValueIndex _soundNames;
        private Verber _verber;
        private Nouner _nouner;
        private SingleValueIndex _redirects; //allows a locale to redirect to another locale. For example, that would allow for someone to use English symbol libraries in Maori, while using Maori speech.

        public Locale(IArchiveFolder archiveFolder, string locale)
        {
            _archiveFolder = archiveFolder;
            Name = locale;
        }

        public string Name { get; }

        public void EnsureSettings()
        {
            _ = Settings; //creates and adds new settings for the current user, if they don't already have a settings section for this language
        }

        /// <summary>
        /// Takes the first two characters of Name, so Name must have at least two characters or
        /// Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public string IsoLanguageCode => Name.Substring(0, 2);

        public UserLanguage Settings => GetSettings(GridApp.User);

        /// <summary>
        /// Looks up the user's section whose Language equals Name and creates it first if it is
        /// missing. A new section gets the small words from newuser/smallwords.xml (possibly
        /// redirected) when that file exists, plus a default voice from the speech service, and
        /// only then joins the list. The final lookup runs after the lock is released and returns
        /// the first match if there are several.
        /// </summary>
        public UserLanguage GetSettings(UserViewModel user)
        {
            lock (_languagesLock)
            {
                if (user.Settings.Languages.All(l => l.Language != Name))
                {
                    var language = new UserLanguage { Language = Name };

                    var entry = GetRedirectedEntry("newuser", "smallwords.xml");

                    if (entry is not null)
                    {
                        using var stream = entry.Read();

                        var list = SerializationHelper.Deserialize<SmallWords>(stream);

                        foreach (var word in list.Words)
                            language.SmallWords.Add(word);
                    }

                    ServiceContainer.GlobalInstance.GetService<ISpeechService>().SetDefaultVoice(language);

                    user.Settings.Languages.Add(language);
                }
            }

            return user.Settings.Languages.First(l => l.Language == Name);
        }

        public IPictureSearchService PictureSearch
        {
            get
            {
                // Passed as a delegate rather than a predictor, so each source asks GridApp for
                // the current user's predictor whenever it calls it. It does not keep the one that
                // was current when the search was built.
                IPredictor GetPredictorForCurrentUser()
                {
                    return GridApp.GetUserPredictor(this);
                }

                if (_pictureSearch is null)
                {
                    // Keys are lowercased names, and Dictionary.Add throws if two sources produce
                    // the same key, for example two library ids that convert to the same key.
                    var sources = new Dictionary<string, IPictureSearchSource>();

                    var pictureSearchSource = new MyPicturesPictureSearchSource(this);

                    sources.Add(pictureSearchSource.Name.ToLower(), pictureSearchSource);

                    var symbolLibraryService = ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>();

                    foreach (var libraryId in symbolLibraryService.GetLibraryIds())
                    {
                        string symbolLibraryName = PictureLibraryHelper.ConvertLibraryIdToKey(libraryId).ToLower();

                        string archiveFolderRelativePath = "symbolsearch";
                        var searchSourceArchiveFolder = GetRedirectedFolder(archiveFolderRelativePath);

                        // A library whose key is "abc" is searched only if symbolsearch/abc.pix
                        // exists in this locale or in the locale it redirects to. Libraries
                        // without such a file are skipped entirely.
                        var entry = searchSourceArchiveFolder?.GetEntry(symbolLibraryName + ".pix");

                        if (entry is not null)
                        {
                            var indexes = new CombinedValueIndex(entry, Name);

                            sources.Add(symbolLibraryName, new SymbolLibraryPictureSearchSource(symbolLibraryName, indexes, PictureSearchSourceType.SymbolIndex, GetPredictorForCurrentUser, null));

                            // The category index is read from the library's own archive, not from
                            // the locale. It shares the same CombinedValueIndex as the symbol
                            // source and is stored under the key "<name> categories".
                            entry = symbolLibraryService.GetLibrary(libraryId).GetArchiveEntry("categories.pix");

                            if (entry is not null)
                            {
                                sources.Add(symbolLibraryName + " categories", new SymbolLibraryPictureSearchSource(symbolLibraryName, indexes, PictureSearchSourceType.CategoryIndex, GetPredictorForCurrentUser, new MultiValueIndex(entry, Name)));
                            }
                        }
                    }

                    // Built once and cached, so later changes to the library list are not picked
                    // up by this instance.
                    _pictureSearch = new PictureSearchService(sources.Values);
                }

                return _pictureSearch;
            }
        }

        /// <summary>
        /// Computed from PictureSearch on first access and cached, which also builds the search
        /// sources if they don't exist yet.
        /// </summary>
        public Dictionary<string, IPictureSearchSource[]> PictureCategories => _pictureCategories ??= PictureSearch.GetCategories();

        public SingleValueIndex SoundNames
        {
            get
            {
                if (_soundNames is null)
                {
                    var entry = GetRedirectedEntry("soundfx", "SoundFX.pix");
                    // A missing SoundFX.pix yields an empty index, so callers always get a
                    // non-null value.
                    _soundNames = entry is null ? new SingleValueIndex() : new SingleValueIndex(entry, Name);
                }
                return _soundNames;
            }
        }

        public Verber Verber
        {
            get
            {
                if (_verber is null)
                {
                    // The stream is null when verbs.zip is missing, and that null is passed to the
                    // constructor. The stream is disposed as soon as this block ends, so the
                    // Verber can't keep reading from it afterwards.
                    using var stream = GetRedirectedEntry("verbs", "verbs.zip")?.Read();
                    _verber = new Verber(stream);
                }

                return _verber;
            }
        }

        public Nouner Nouner
        {
            get
            {
                if (_nouner is null)
                {
                    // Same pattern as Verber, using nouns/nouns.zip; a missing file hands null to
                    // the constructor.
                    using var stream = GetRedirectedEntry("nouns", "nouns.zip")?.Read();
                    _nouner = new Nouner(stream);
                }

                return _nouner;
            }
        }

        public IArchiveFolder GetRedirectedFolder(string name)
        {
            if (_redirects == null)
            {
                var entry = _archiveFolder.GetEntry("redirects.pix"); //note: no language specified here, so no redirection will happen if added to another language
                _redirects = entry == null ? new SingleValueIndex() : new SingleValueIndex(entry, null, false);
            }

            // Walks from the full path up through its parents, so a redirect on "a" also covers
            // "a/b". For "a/b" it checks "a/b", then "a", then stops when GetDirectoryName returns
            // an empty string.
            for (var path = name; !string.IsNullOrEmpty(path); path = Path.GetDirectoryName(path))
            {
                var language = _redirects.Value(path);

                if (!string.IsNullOrEmpty(language))
                {
                    // The other locale resolves the full original name with its own redirects, so
                    // redirects can chain across locales, and GridApp.Locales must know the target
                    // name.
                    return GridApp.Locales[language].GetRedirectedFolder(name);
                }
            }

            // Without a redirect the folder comes from this locale's archive; callers use ?. on
            // the result.
            return _archiveFolder.GetFolder(name);
        }

        public IArchiveEntry GetRedirectedEntry(string folderName, string entryName)
        {
            var folder = GetRedirectedFolder(folderName);
            return folder?.GetEntry(entryName);
        }

        /// <summary>
        /// Loads newuser/&lt;name&gt;.zip, opens it as a compressed archive and reads
        /// &lt;name&gt;.xml from it. The callback runs only when the zip exists and CreateOrLoad
        /// returns an item, and the archive is disposed after the callback returns.
        /// </summary>
        public void GetStandardSettings<T>(string name, Action<T> callback) where T : SerializableBase<T>, new()
        {
            var entry = GetRedirectedEntry("newuser", name + ".zip");
            if (entry is null) return;

            using var archive = new CompressedArchiveFolder(name, entry.Read());
            var item = SerializableUnknownNodesBase<T>.CreateOrLoad(() => archive, name + ".xml", false);
            if (item is not null)
            {
                callback(item);
            }
        }

        /// <inheritdoc />
        public string ChangeCase(string text, Casing casing)
        {
            if (string.IsNullOrEmpty(text)) return text;

            switch (casing)
            {
                case Casing.LowerCase:
                    // ToLower and ToUpper without arguments use the current culture, not this
                    // locale's Name.
                    return text.ToLower();

                case Casing.UpperCase:
                    return text.ToUpper();

                case Casing.SentenceCase:
                    // Only the first character is raised and the rest stays as given, so "hELLO"
                    // becomes "HELLO".
                    return char.ToUpper(text[0])+text.Substring(1);

                default:
                    // Any other Casing value throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <inheritdoc />
        public LocaleStringComparer GetStringComparer(bool ignoreWhiteSpace, bool ignoreCase)
        {
            // A new comparer is built on each call from the culture that GetSafeCultureInfo
            // returns for Name.
            return new LocaleStringComparer(LocaleNotFoundException.GetSafeCultureInfo(Name), ignoreWhiteSpace, ignoreCase);
        }
    }
}
