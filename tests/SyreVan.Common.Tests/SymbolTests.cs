/*
 * Covers symbol handling: parsing library references, skin tones carried in a symbol's picture
 * reference and applied to colours, word and symbol index files, and a symbol library service
 * built over a folder of zip archives with per-library licence checks.
 */
using System.IO;
using System.Linq;
using System.Text;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.IO;
using SyreVan.IO.Memory;
using SyreVan.Symbols;
using SyreVan.Symbols.Indexing;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Common.Tests
{
    public class SymbolTests
    {
        /// <summary>
        /// A bracketed prefix is the library id and its inner text the key; a query after ? is not
        /// part of the symbol id; a plain name or empty brackets give no library reference and the
        /// whole text stays the symbol id.
        /// </summary>
        [Theory]
        [InlineData("[GRID3X]star.wmf", true, "[GRID3X]", "GRID3X", "star.wmf")]
        [InlineData("[widgit]animals/cat.emf?skintone=Dark", true, "[widgit]", "widgit", "animals/cat.emf")]
        [InlineData("photo.jpg", false, "", "", "photo.jpg")]
        [InlineData("[]x.wmf", false, "", "", "[]x.wmf")]
        public void SymbolReferencesSplitIntoLibraryAndSymbol(string reference, bool isLibrary, string libraryId, string libraryKey, string symbolId)
        {
            var parsed = new SymbolReference(reference);

            Assert.True(parsed.IsDefined);
            Assert.Equal(isLibrary, parsed.IsLibraryReference);
            Assert.Equal(libraryId, parsed.LibraryId);
            Assert.Equal(libraryKey, parsed.LibraryKey);
            Assert.Equal(symbolId, parsed.SymbolId);
            Assert.False(new SymbolReference(null).IsDefined);
        }

        [Fact]
        public void LibrarySymbolSkinToneTravelsInItsPictureReference()
        {
            var symbol = new LibrarySymbol("[WIDGIT]man.emf");
            Assert.Equal(SkinTone.Default, symbol.SkinTone);
            bool changed = false;
            symbol.SkinToneChanged += (s, e) => changed = true;

            symbol.SkinTone = SkinTone.MediumDark;

            Assert.True(changed);
            // Parsing the lower-cased picture reference restores MediumDark, so the tone is
            // written into the reference and survives a change of case.
            var reloaded = new LibrarySymbol(symbol.PictureReference.ToLower());
            Assert.Equal(SkinTone.MediumDark, reloaded.SkinTone);
            // The symbol reference text leaves the tone out and keeps the lowered library id.
            Assert.Equal("[widgit]man.emf", reloaded.SymbolReference.ToString());
            Assert.True(reloaded.ContentEquals(symbol));
            // ContentEquals compares the tone as well: the same symbol at Default tone differs.
            Assert.False(reloaded.ContentEquals(new LibrarySymbol("[WIDGIT]man.emf")));
        }

        [Fact]
        public void SkinColoursAloneTakeTheChosenTone()
        {
            var skin = Color.FromRgb(0xFF, 0xD5, 0xAA);
            // The base skin shade FFD5AA maps to exactly the Dark primary colour; the deeper shade
            // E6BB90 below comes out with less red, so shading order is kept.
            var darker = SkinToneConverter.ConvertSkinColor(skin, SkinTone.Dark, KnownPictureLibraries.WidgitOnline);

            Assert.Equal(SkinToneConverter.GetPrimarySkinColor(SkinTone.Dark), darker);
            Assert.True(SkinToneConverter.ConvertSkinColor(Color.FromRgb(0xE6, 0xBB, 0x90), SkinTone.Dark, KnownPictureLibraries.WidgitOnline).R < darker.R);
            // White and pure blue are not skin colours and come back unchanged, as does the skin
            // shade under SkinTone.None.
            Assert.Equal(Colors.White, SkinToneConverter.ConvertSkinColor(Colors.White, SkinTone.Dark, KnownPictureLibraries.WidgitOnline));
            Assert.Equal(Color.FromRgb(0, 0, 0xFF), SkinToneConverter.ConvertSkinColor(Color.FromRgb(0, 0, 0xFF), SkinTone.Dark, KnownPictureLibraries.WidgitOnline));
            Assert.Equal(skin, SkinToneConverter.ConvertSkinColor(skin, SkinTone.None, KnownPictureLibraries.WidgitOnline));
        }

        [Fact]
        public void IndexesLookUpWordsSymbolsAndCaptions()
        {
            using var folder = new MemoryArchiveFolder("en-GB");
            // Each line is a word followed by tab-separated symbol ids; the blank line adds
            // nothing.
            folder.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes("cat\tanimals/cat\tanimals/kitten\nkitten\tanimals/kitten\n\nDog\tanimals/dog\n")), "widgit.pix");
            var entry = folder.GetEntry("widgit.pix");

            var index = new CombinedValueIndex(entry, "en-GB");

            // Word lookup ignores case and keeps the file's order of ids.
            Assert.Equal(new[] { "animals/cat", "animals/kitten" }, index.MultiValueIndex.Values("CAT"));
            Assert.Empty(index.MultiValueIndex.Values("horse"));
            // The reverse lookup gives the first word that lists a symbol: animals/kitten is
            // listed under cat before kitten, so the answer is "cat", in its stored case as with
            // "Dog".
            Assert.Equal("cat", index.SingleValueIndex.Value("animals/kitten"));
            Assert.Equal("Dog", index.SingleValueIndex.Value("animals/dog"));
            Assert.Null(index.SingleValueIndex.Value("animals/horse"));
            // Built directly with these arguments, the index maps a word to its first id and
            // matches case exactly.
            Assert.Equal("animals/cat", new SingleValueIndex(entry, null, false).Value("cat"));
            Assert.Null(new SingleValueIndex(entry, null, false).Value("CAT"));
        }

        [Fact]
        public void LibrariesNeedTheLicenceOfTheirKeyOnlyWhenTheyHaveOne()
        {
            string root = Path.Combine(Path.GetTempPath(), "svc-" + Path.GetRandomFileName());
            try
            {
                var collection = new ZipFilesArchiveCollection(null, root, new[] { ".symbols" });
                using (var licensed = collection.CreateArchive("widgit.symbols"))
                {
                    // The licence-key entry holds the key followed by a newline; the library
                    // reports it trimmed.
                    licensed.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes("WIDGIT-KEY\n")), ArchiveSymbolLibraryService.LicenceKeyEntryName);
                    licensed.WriteEntry(new MemoryStream(new byte[] { 1 }), "animals/cat.emf");
                }
                using (var free = collection.CreateArchive("grid3x.symbols"))
                {
                    free.WriteEntry(new MemoryStream(new byte[] { 1 }), "star.wmf");
                }

                int asked = 0;
                // The callback counts how often a licence is requested and always reports Invalid.
                using var service = new ArchiveSymbolLibraryService(collection, key => { asked++; return new Licence(LicenceStates.Invalid, 0); });

                // Library ids are the archive names lower-cased in brackets, and the lookups below
                // ignore case.
                Assert.Equal(new[] { "[grid3x]", "[widgit]" }, service.GetLibraryIds().OrderBy(i => i));
                var widgit = service.GetLibrary("[WIDGIT]");
                Assert.Equal("WIDGIT-KEY", widgit.LicenceKey);
                Assert.Equal(LicenceStates.Invalid, widgit.Licence.LicenceState);
                // Symbol ids drop the file extension, and the licence-key entry is not listed as a
                // symbol.
                Assert.Equal(new[] { "animals/cat" }, widgit.SymbolIds);
                Assert.Equal(LicenceStates.NotRequired, service.GetLibrary("[grid3x]").Licence.LicenceState);
                Assert.Null(service.GetLibrary("[sstix#]"));
                Assert.Equal(SymbolRequestStatus.Available, service.GetSymbol(new SymbolReference("[widgit]animals/cat.emf"), PlatformFlowDirection.LeftToRight, true).RequestStatus);
                Assert.Equal(SymbolRequestStatus.Missing, service.GetSymbol(new SymbolReference("[widgit]dog.emf"), PlatformFlowDirection.LeftToRight, true).RequestStatus);
                // A symbol in a library that does not exist is MissingParent, distinct from a
                // missing symbol in a known library.
                Assert.Equal(SymbolRequestStatus.MissingParent, service.GetSymbol(new SymbolReference("[sstix#]dog.emf"), PlatformFlowDirection.LeftToRight, true).RequestStatus);

                var unused = widgit.Licence;
                // The licence is requested once and then kept across reads; InvalidateLicence
                // forces one more request, giving 2, and grid3x, having no key, adds none.
                widgit.InvalidateLicence();
                unused = widgit.Licence;
                Assert.Equal(2, asked);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
