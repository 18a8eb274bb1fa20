using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;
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
        public void A_missing_symbol_says_so_whatever_its_licence()
        {
            var emf = Emf(Emr(RecordType.EMR_RECTANGLE, 10, 10, 90, 40));

            var (context, _, _, _) = Render(emf, SymbolRequestStatus.MissingParent, banners: LicenceBanners.None);

            Assert.Equal("Missing", Drawn(context).Last().Text.Text);
        }
    }
}
