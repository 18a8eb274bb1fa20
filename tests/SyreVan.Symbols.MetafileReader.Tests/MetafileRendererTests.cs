/*
 * Tests MetafileRenderer.Render on an EMF, a placeable WMF, a bare PNG header and bytes that are
 * no picture. The class also holds the helpers that the other metafile test classes import with
 * using static. Render wraps the bytes in a stream and renders into a recording
 * PlatformDrawingContext. It returns the context, the bounds, the recolourable brushes and any
 * bitmap handed back unchanged. Drawn then keeps only the drawing commands, and ColorOf reads a
 * solid brush's colour.
 */
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records.Emf;
using SyreVan.Symbols.MetafileReader.Records.Wmf;
using SyreVan.Symbols.SymbolLibraryService;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileWriter;

namespace SyreVan.Symbols.MetafileReader.Tests
{
    public class MetafileRendererTests
    {
        /// <summary>
        /// Each optional argument goes straight to MetafileRenderer.Render, so a caller sets only
        /// what its test needs, such as status for a banner or library for skin tones.
        /// </summary>
        internal static (PlatformDrawingContext Context, Rect Bounds, MetafileBrushes Brushes, byte[] PureBitmap) Render(byte[] data,
            SymbolRequestStatus status = SymbolRequestStatus.Available, Licence licence = null, LicenceBanners banners = LicenceBanners.None,
            KnownPictureLibraries library = KnownPictureLibraries.Other, bool allowPureBitmap = false)
        {
            var context = new PlatformDrawingContext();
            // No symbol library is licensed here: the drawing is seen with the licence banners off, unless a test turns them on.
            var result = new SymbolResult { RequestStatus = status, Licence = licence ?? new Licence(LicenceStates.Unlicenced, 0) };
            MetafileRenderer.Render(context, library, SkinTone.Default, new MemoryStream(data), result, banners, out var bounds, out var brushes, out var pureBitmap, allowPureBitmap);
            return (context, bounds, brushes, pureBitmap);
        }

        /// <summary>
        /// Keeps the command kinds declared before PushTransform in the enum, so transforms and any
        /// kinds after them are left out; this relies on the declaration order of
        /// PlatformDrawingCommandKind.
        /// </summary>
        internal static PlatformDrawingCommand[] Drawn(PlatformDrawingContext context) =>
            context.Commands.Where(c => c.Kind < PlatformDrawingCommandKind.PushTransform).ToArray();

        /// <summary>
        /// The cast throws if the brush is not a solid colour brush, which fails the calling test.
        /// </summary>
        internal static Color ColorOf(PlatformBrush brush) => ((PlatformSolidColorBrush)brush).Color;

        /// <summary>
        /// The four records are joined into one array so a test can pass them as one argument to
        /// Emf, which only concatenates record arrays. The assertions read 0x0000FF as red and
        /// 0xFF0000 as blue.
        /// </summary>
        internal static readonly byte[] RedBrushBluePen =
        [
            .. Emr(RecordType.EMR_CREATEBRUSHINDIRECT, 1, 0, 0x0000FF, 0),
            .. Emr(RecordType.EMR_SELECTOBJECT, 1),
            .. Emr(RecordType.EMR_CREATEPEN, 2, 0, 3, 0, 0xFF0000),
            .. Emr(RecordType.EMR_SELECTOBJECT, 2),
        ];

        [Fact]
        public void An_emf_draws_its_records_within_its_frame()
        {
            var emf = Emf(RedBrushBluePen,
                Emr(RecordType.EMR_RECTANGLE, 10, 20, 60, 80),
                Emr(RecordType.EMR_POLYGON16, 0, 0, 0, 0, 3, (short)10, (short)10, (short)50, (short)10, (short)30, (short)40));

            var (context, bounds, _, _) = Render(emf);

            // The default frame runs 0 to 10000 in 0.01 mm, that is 100 mm, on a device of 1000
            // pixels over 1000 mm: 1 pixel a millimetre gives 100 × 100.
            Assert.Equal(new Rect(0, 0, 100, 100), bounds);
            var drawn = Drawn(context);
            Assert.Equal(2, drawn.Length);
            // The rectangle record holds left 10, top 20, right 60 and bottom 80, so the drawn
            // Rect has width 60 − 10 = 50 and height 80 − 20 = 60.
            Assert.Equal(new Rect(10, 20, 50, 60), drawn[0].Rect);
            Assert.Equal(Colors.Red, ColorOf(drawn[0].Brush));
            Assert.Equal(Colors.Blue, ColorOf(drawn[0].Pen.Brush));
            // The pen record holds handle 2, style 0, width 3, 0 and the colour, and the width 3
            // reaches the pen unchanged.
            Assert.Equal(3, drawn[0].Pen.Thickness);
            Assert.Equal("F0 M10,10 L50,10 L30,40 Z", drawn[1].Geometry.ToString());
            // The polygon is filled with the same red brush, so a selected brush stays in force
            // for later shapes.
            Assert.Equal(Colors.Red, ColorOf(drawn[1].Brush));
        }

        [Fact]
        public void A_wmf_draws_its_records_within_its_window()
        {
            var wmf = Wmf(
                Wmr(RecordFunction.META_SETWINDOWORG, (short)0, (short)0),
                Wmr(RecordFunction.META_SETWINDOWEXT, (short)200, (short)100),
                Wmr(RecordFunction.META_CREATEBRUSHINDIRECT, (short)0, 0x00FF00, (short)0),
                Wmr(RecordFunction.META_SELECTOBJECT, (short)0),
                Wmr(RecordFunction.META_POLYGON, (short)3, (short)0, (short)0, (short)100, (short)0, (short)50, (short)200));

            var (context, bounds, _, _) = Render(wmf);

            // The expected 100 × 200 matches the polygon's points, x up to 100 and y up to 200,
            // not the window extent of 200 × 100.
            Assert.Equal(new Rect(0, 0, 100, 200), bounds);
            var polygon = Assert.Single(Drawn(context));
            Assert.Equal("F0 M0,0 L100,0 L50,200 Z", polygon.Geometry.ToString());
            // 0x00FF00 sets only the middle byte, so it is green in either byte order.
            Assert.Equal(Color.FromRgb(0, 255, 0), ColorOf(polygon.Brush));
        }

        /// <summary>
        /// Only the PNG signature and an IHDR chunk, with no pixel data; the bounds asserted below
        /// expect 40 × 30 from this header.
        /// </summary>
        internal static readonly byte[] Png =
        {
            0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
            0, 0, 0, 40, 0, 0, 0, 30, 8, 6, 0, 0, 0, 0, 0, 0, 0,
        };

        [Fact]
        public void A_bitmap_is_drawn_whole_or_handed_back_as_it_is()
        {
            var (context, bounds, brushes, pureBitmap) = Render(Png);

            Assert.Equal(new Rect(0, 0, 40, 30), bounds);
            Assert.Null(brushes);
            // Without allowPureBitmap the bitmap is drawn as a single command covering its bounds,
            // and brushes is null because there is nothing to recolour.
            Assert.Null(pureBitmap);
            Assert.Equal(new Rect(0, 0, 40, 30), Assert.Single(Drawn(context)).Rect);

            (context, bounds, _, pureBitmap) = Render(Png, allowPureBitmap: true);

            // With allowPureBitmap the input bytes come back as they are and nothing at all is
            // drawn.
            Assert.Equal(Png, pureBitmap);
            Assert.Empty(context.Commands);

            // A banner can't go on a pure bitmap, so the bitmap is drawn.
            (context, _, _, pureBitmap) = Render(Png, SymbolRequestStatus.Missing, allowPureBitmap: true);

            Assert.Null(pureBitmap);
            // The banner is the Text command that follows the Image.
            Assert.Equal(new[] { PlatformDrawingCommandKind.Image, PlatformDrawingCommandKind.Text }, Drawn(context).Select(c => c.Kind));
        }

        [Fact]
        public void Data_that_is_no_picture_draws_nothing()
        {
            var (context, bounds, _, _) = Render(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });

            // Bytes that are not a picture give Rect.Empty and no commands, not even transforms,
            // and no exception.
            Assert.Equal(Rect.Empty, bounds);
            Assert.Empty(context.Commands);
        }
    }
}
