using SyreVan.Common;
using SyreVan.Symbols.MetafileReader.Records.Emf;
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

            Assert.True(brushes.Update(Colors.Blue, SkinTone.Default));
            Assert.Equal(Colors.Blue, ColorOf(Drawn(context)[0].Brush));
            Assert.False(brushes.Update(Colors.Blue, SkinTone.Default));
        }
    }
}
