/*
 * Checks the licence banner. LicenceBanner gives the text for a licence and banner setting, the
 * renderer draws it across an unlicensed symbol, and a symbol from a zip library gets one only
 * when its library needs a licence. A missing symbol is labelled whatever the banner setting.
 * Rendering goes through Render and Drawn from MetafileRendererTests, or through MetafileRenderer
 * directly when the symbol comes from the library service.
 */
using System.IO;
using System.Linq;
using System.Text;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.IO;
using SyreVan.Licences;
using SyreVan.Symbols.MetafileReader.Records.Emf;
using SyreVan.Symbols.SymbolLibraryService;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileRendererTests;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileWriter;

namespace SyreVan.Symbols.MetafileReader.Tests
{
    public class LicenceBannerTests
    {
        [Fact]
        public void The_banner_says_what_the_licence_lacks_unless_banners_are_off()
        {
            // An invalid licence needs a banner under AllButDemo as well as All, and an expired
            // demo under All. Banners set to None give no text at all.
            var unlicensed = new Licence(LicenceStates.Invalid, 0);

            Assert.Equal("Licence\nNeeded", LicenceBanner.GetText(unlicensed, LicenceBanners.AllButDemo));
            Assert.Equal("Licence\nNeeded", LicenceBanner.GetText(new Licence(LicenceStates.DemoExpired, 0), LicenceBanners.All));
            Assert.Null(LicenceBanner.GetText(unlicensed, LicenceBanners.None));
        }

        [Fact]
        public void An_unlicensed_symbol_is_drawn_under_a_red_banner_across_its_width()
        {
            var emf = Emf((0, 0, 10000, 5000), 1000, 1000, Emr(RecordType.EMR_RECTANGLE, 10, 10, 90, 40));

            var (context, bounds, _, _) = Render(emf, licence: new Licence(LicenceStates.Invalid, 0), banners: LicenceBanners.All);

            var drawn = Drawn(context);
            // The symbol itself comes first and the banner last, in the Impact font on a red
            // brush.
            Assert.Equal(PlatformDrawingCommandKind.Rectangle, drawn[0].Kind);
            var banner = drawn.Last();
            Assert.Equal("Licence\nNeeded", banner.Text.Text);
            Assert.Equal("Impact", banner.Text.Typeface.FamilyName);
            Assert.Equal(Colors.Red, ColorOf(banner.Brush));
            // The 100 × 50 symbol widens to a square: the text fills its width, centred on it.
            Assert.Equal(new Rect(0, -25, 100, 100), bounds);
            Assert.Equal(0, banner.Bounds.Left, 6);
            Assert.Equal(100, banner.Bounds.Right, 6);
            Assert.Equal(25, (banner.Bounds.Top + banner.Bounds.Bottom) / 2, 6);
        }

        [Fact]
        public void A_free_librarys_symbol_has_no_banner_and_a_keyed_library_this_computer_has_not_licensed_keeps_it()
        {
            var root = Directory.CreateTempSubdirectory("symbols-").FullName;
            try
            {
                // A collection of .symbols zip archives in a temp folder. free.symbols holds only
                // the picture, while keyed.symbols also holds a licence key entry.
                var libraries = new ZipFilesArchiveCollection(null, root, new[] { ".symbols" });
                var emf = Emf(Emr(RecordType.EMR_RECTANGLE, 10, 10, 90, 40));
                using (var free = libraries.CreateArchive("free.symbols"))
                    free.WriteEntry(new MemoryStream(emf), "star.emf");
                using (var keyed = libraries.CreateArchive("keyed.symbols"))
                {
                    keyed.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes("KEYED-KEY\n")), ArchiveSymbolLibraryService.LicenceKeyEntryName);
                    keyed.WriteEntry(new MemoryStream(emf), "star.emf");
                }
                // The libraries as the program's start opens them, over this computer's licences (none).
                using var service = new ArchiveSymbolLibraryService(libraries, new LicenceManager(false).GetLicence);

                // Each symbol drawn as a cell's picture draws a library symbol: its status and licence, its picture, all banners on.
                string Banner(string picture)
                {
                    // The reference names the library and the symbol, as in [keyed]star.emf. The
                    // service's result carries the status and licence that the renderer draws
                    // from.
                    var reference = new SymbolReference(picture);
                    var result = service.GetSymbol(reference, PlatformFlowDirection.LeftToRight, false);
                    var context = new PlatformDrawingContext();
                    using var data = service.GetLibrary(reference.LibraryId).GetArchiveEntry(reference.SymbolId).Read();
                    MetafileRenderer.Render(context, KnownPictureLibraries.Other, SkinTone.Default, data, result, LicenceBanners.All, out _, out _, out _, false);
                    // Gives null when nothing drew text, meaning no banner was drawn.
                    return Drawn(context).LastOrDefault(c => c.Text != null)?.Text.Text;
                }

                Assert.Null(Banner("[free]star.emf"));
                // The key alone makes the library need a licence, and this computer has none, so
                // the banner appears.
                Assert.Equal("Licence\nNeeded", Banner("[keyed]star.emf"));
            }
            finally
            {
                // The service was disposed at the end of the try block, before this runs, so its
                // archives are closed when the folder is deleted.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void A_missing_symbol_says_so_whatever_its_licence()
        {
            var emf = Emf(Emr(RecordType.EMR_RECTANGLE, 10, 10, 90, 40));

            // MissingParent status labels the symbol Missing even with banners off.
            var (context, _, _, _) = Render(emf, SymbolRequestStatus.MissingParent, banners: LicenceBanners.None);

            Assert.Equal("Missing", Drawn(context).Last().Text.Text);
        }
    }
}
