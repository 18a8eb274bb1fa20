/*
 * Tests how individual WMF records draw. Each test builds a placeable WMF with MetafileWriter,
 * renders it with MetafileRendererTests.Render and reads the commands that Drawn keeps. The text
 * tests first create and select a font. The device-context test changes the text colour around
 * saves and a restore. The bitmap tests embed a DIB in a stretch record and check the drawn
 * rectangle and the bitmap data given to the image.
 */
using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records.Wmf;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileRendererTests;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileWriter;

namespace SyreVan.Symbols.MetafileReader.Tests
{
    public class WmfRecordTests
    {
        /// <summary>
        /// A height of −12 gives an em size of 12, as asserted below; the face name is written one
        /// byte per character and ends in zero.
        /// </summary>
        private static readonly byte[] Font = Wmr(RecordFunction.META_CREATEFONTINDIRECT, (short)-12, (short)0, (short)0, (short)0, (short)400,
            (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)'A', (byte)'r', (byte)'i', (byte)'a', (byte)'l', (byte)0);

        [Fact]
        public void Text_is_drawn_in_the_selected_font_at_its_own_width()
        {
            // TEXTOUT gives length 2, the two characters, then y 20 and x 10, so it lands at (10,
            // 20). EXTTEXTOUT puts y 40 and x 10 first, then length 2, options 4 and a four-value
            // rectangle before its characters, so it lands at (10, 40).
            var wmf = Wmf(Font,
                Wmr(RecordFunction.META_SELECTOBJECT, (short)0),
                Wmr(RecordFunction.META_TEXTOUT, (short)2, (byte)'H', (byte)'i', (short)20, (short)10),
                Wmr(RecordFunction.META_EXTTEXTOUT, (short)40, (short)10, (short)2, (short)4, (short)0, (short)0, (short)50, (short)50, (byte)'H', (byte)'o'));

            var drawn = Drawn(Render(wmf).Context);

            Assert.Equal(new[] { "Hi", "Ho" }, drawn.Select(c => c.Text.Text));
            Assert.Equal("Arial", drawn[0].Text.Typeface.FamilyName);
            Assert.Equal(12, drawn[0].Text.EmSize);
            Assert.Equal(new Point(10, 20), drawn[0].Point);
            Assert.Equal(new Point(10, 40), drawn[1].Point);
        }

        [Fact]
        public void A_restore_reads_its_16_bit_index_and_undoes_the_saves_since()
        {
            var wmf = Wmf(Font,
                Wmr(RecordFunction.META_SELECTOBJECT, (short)0),
                Wmr(RecordFunction.META_SETTEXTCOLOR, 0x0000FF),
                Wmr(RecordFunction.META_SAVEDC),
                Wmr(RecordFunction.META_SETTEXTCOLOR, 0x00FF00),
                Wmr(RecordFunction.META_SAVEDC),
                Wmr(RecordFunction.META_RESTOREDC, (short)-2),
                Wmr(RecordFunction.META_TEXTOUT, (short)2, (byte)'H', (byte)'i', (short)20, (short)10));

            // The restore index −2, read as a signed 16-bit value, goes back two saves to the
            // state before the first SAVEDC. There the text colour was 0x0000FF, red, not the
            // later green.
            Assert.Equal(Colors.Red, ColorOf(Assert.Single(Drawn(Render(wmf).Context)).Text.Foreground));
        }

        [Fact]
        public void A_bitmap_is_stretched_over_its_destination()
        {
            // A 40-byte info header for a 2 × 2, 24-bit image, then a 16-byte image size and 16
            // zero bytes of pixels: each row of two 3-byte pixels, 6 bytes, pads to 8.
            var dib = Values(40, 2, 2, (short)1, (short)24, 0, 16, 0, 0, 0, 0, new byte[16]);
            // After the raster operation come source height 2, width 2, y 0 and x 0, then
            // destination height 30, width 40, y 20 and x 10, in the reverse order WMF stores
            // them. The image therefore covers (10, 20, 40, 30).
            var wmf = Wmf(Wmr(RecordFunction.META_DIBSTRETCHBLT, 0x00CC0020, (short)2, (short)2, (short)0, (short)0, (short)30, (short)40, (short)20, (short)10, dib));

            var image = Assert.Single(Drawn(Render(wmf).Context));

            Assert.Equal(new Rect(10, 20, 40, 30), image.Rect);
            Assert.Equal(2, image.Image.PixelWidth);
        }

        [Fact]
        public void A_paletted_bitmap_without_an_image_size_keeps_its_colours_and_pixels()
        {
            byte[] palette = [0, 0, 0, 0, 255, 255, 255, 0], pixels = [0x80, 0, 0, 0, 0x40, 0, 0, 0];
            // Bit count 1 with image size 0 and no colours-used count: the palette size follows
            // from the bit count, 2^1 entries of 4 bytes = 8.
            var dib = Values(40, 2, 2, (short)1, (short)1, 0, 0, 0, 0, 0, 0, palette, pixels);
            var wmf = Wmf(Wmr(RecordFunction.META_DIBSTRETCHBLT, 0x00CC0020, (short)2, (short)2, (short)0, (short)0, (short)30, (short)40, (short)20, (short)10, dib));

            var bitmap = Assert.Single(Drawn(Render(wmf).Context)).Image.Data;

            // Offset 10 of the file header holds the offset of the pixels: 14 for the file header
            // + 40 for the info header + 8 for the palette = 62.
            Assert.Equal(14 + 40 + 8, System.BitConverter.ToInt32(bitmap, 10));
            // The palette and the pixel rows come through byte for byte after the header that the
            // renderer builds around the DIB.
            Assert.Equal(palette.Concat(pixels), bitmap.Skip(14 + 40));
        }
    }
}
