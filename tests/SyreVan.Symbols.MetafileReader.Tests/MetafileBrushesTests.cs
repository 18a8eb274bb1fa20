/*
 * Checks that the brushes returned by a render recolour a drawing already made. Each test renders
 * a small EMF, calls Update with a colour and a skin tone, and reads the drawn fill again. Update
 * should report a change the first time and none on a repeat with the same values.
 */
using SyreVan.Common;
using SyreVan.Symbols.MetafileReader.Records.Emf;
using SyreVan.Symbols.SymbolLibraryService;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileRendererTests;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileWriter;

namespace SyreVan.Symbols.MetafileReader.Tests
{
    public class MetafileBrushesTests
    {
        [Fact]
        public void A_white_symbol_takes_the_monochrome_colour()
        {
            var emf = Emf(
                Emr(RecordType.EMR_CREATEBRUSHINDIRECT, 1, 0, 0xFFFFFF, 0),
                Emr(RecordType.EMR_SELECTOBJECT, 1),
                Emr(RecordType.EMR_RECTANGLE, 10, 10, 90, 40));

            var (context, _, brushes, _) = Render(emf);

            // The fill was created as 0xFFFFFF, white, so Update replaces it with the monochrome
            // colour.
            Assert.True(brushes.Update(Colors.Blue, SkinTone.Default));
            Assert.Equal(Colors.Blue, ColorOf(Drawn(context)[0].Brush));
            Assert.False(brushes.Update(Colors.Blue, SkinTone.Default));
        }
    
        [Fact]
        public void The_skin_of_a_coloured_symbol_takes_the_skin_tone()
        {
            var skin = Color.FromRgb(0xFF, 0xCC, 0x99);
            // 0x99CCFF is read low byte first as red, so it is the skin colour above: red FF,
            // green CC, blue 99.
            var emf = Emf(
                Emr(RecordType.EMR_CREATEBRUSHINDIRECT, 1, 0, 0x99CCFF, 0),
                Emr(RecordType.EMR_SELECTOBJECT, 1),
                Emr(RecordType.EMR_SELECTOBJECT, unchecked((int)0x80000007)),
                Emr(RecordType.EMR_ELLIPSE, 10, 10, 90, 40));

            var (context, _, brushes, _) = Render(emf, library: KnownPictureLibraries.SaTechnology);

            Assert.True(brushes.Update(Colors.Blue, SkinTone.Dark));
            var ellipse = Drawn(context)[0];
            Assert.Equal(SkinToneConverter.ConvertSkinColor(skin, SkinTone.Dark, KnownPictureLibraries.SaTechnology), ColorOf(ellipse.Brush));
            Assert.NotEqual(skin, ColorOf(ellipse.Brush));
            Assert.Equal(Colors.Black, ColorOf(ellipse.Pen.Brush));
            // ellipse was read before this call but now shows the original skin colour, so Update
            // changes commands already drawn, and SkinTone.None undoes the conversion.
            Assert.True(brushes.Update(Colors.Blue, SkinTone.None));
            Assert.Equal(skin, ColorOf(ellipse.Brush));
        }
    }
}
