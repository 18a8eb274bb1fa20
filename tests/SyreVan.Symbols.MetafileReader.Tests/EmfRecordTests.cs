/*
 * Renders hand-built EMF records and checks how the reader treats each kind. The tests cover text
 * in its font and colour, filled and stroked paths, the window-to-viewport mapping, world
 * transforms with saves and restores, clip paths, recolourable stock objects and files cut short.
 * Most checks use Render and Drawn from MetafileRendererTests, and some also run RenderBoth, so
 * the optimised form must draw the same.
 */
using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records.Emf;
using SyreVan.Symbols.SymbolLibraryService;
using static SyreVan.Symbols.MetafileReader.Tests.ByteOptimisationsTests;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileRendererTests;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileWriter;

namespace SyreVan.Symbols.MetafileReader.Tests
{
    public class EmfRecordTests
    {
        [Fact]
        public void Text_is_drawn_whole_in_its_font()
        {
            // The font record's height of -12 gives an em size of 12, and weight 700 gives bold.
            // The face name is padded with nulls to 31 characters.
            var emf = Emf(
                Emr(RecordType.EMR_EXTCREATEFONTINDIRECTW, 1, -12, 0, 0, 0, 700, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, "Arial".PadRight(31, '\0')),
                Emr(RecordType.EMR_SELECTOBJECT, 1),
                Emr(RecordType.EMR_SETTEXTCOLOR, 0x0000FF),
                Emr(RecordType.EMR_EXTTEXTOUTW, 0, 0, 0, 0, 1, 1f, 1f, 10, 20, 5, 76, 0, 0, 0, 0, 0, 0, "Hello"));

            RenderBoth(emf, out _);
            var text = Assert.Single(Drawn(Render(emf).Context)).Text;

            Assert.Equal("Hello", text.Text);
            Assert.Equal(new PlatformTypeface("Arial", PlatformFontStyle.Normal, PlatformFontWeight.Bold).ToString(), text.Typeface.ToString());
            Assert.Equal(12, text.EmSize);
            Assert.Equal(Colors.Red, ColorOf(text.Foreground));
        }

        [Fact]
        public void A_path_is_filled_once_complete_and_a_closing_bezier_closes_its_figure()
        {
            var emf = Emf(RedBrushBluePen,
                Emr(RecordType.EMR_BEGINPATH),
                Emr(RecordType.EMR_MOVETOEX, 0, 0),
                Emr(RecordType.EMR_POLYLINETO16, 0, 0, 0, 0, 2, (short)40, (short)0, (short)40, (short)40),
                Emr(RecordType.EMR_ENDPATH),
                Emr(RecordType.EMR_FILLPATH, 0, 0, 0, 0),
                Emr(RecordType.EMR_POLYDRAW16, 0, 0, 100, 100, 4, (short)0, (short)0, (short)10, (short)0, (short)20, (short)10, (short)20, (short)20, (byte)6, (byte)4, (byte)4, (byte)5));

            var drawn = Drawn(Render(emf).Context);

            // The first figure has no close record, yet filling closes it (the Z), and it has no
            // pen brush. The POLYDRAW16 strokes a move and one bezier whose last point closes the
            // figure, with no fill.
            Assert.Equal("F0 M0,0 L40,0 L40,40 Z", drawn[0].Geometry.ToString());
            Assert.Equal(Colors.Red, ColorOf(drawn[0].Brush));
            Assert.Null(drawn[0].Pen.Brush);
            Assert.Equal("F0 M0,0 C10,0 20,10 20,20 Z", drawn[1].Geometry.ToString());
            Assert.Null(drawn[1].Brush);
        }

        [Fact]
        public void The_window_origin_lies_at_the_frame_origin()
        {
            var emf = Emf(
                Emr(RecordType.EMR_SETWINDOWORGEX, 100, 50),
                Emr(RecordType.EMR_SETWINDOWEXTEX, 200, 200),
                Emr(RecordType.EMR_SETVIEWPORTEXTEX, 100, 100),
                Emr(RecordType.EMR_RECTANGLE, 100, 50, 300, 250));

            // The window origin 100,50 lies at the frame origin. The rectangle from 100,50 to
            // 300,250 therefore gives bounds at 100,50 of 200 by 200 in window units.
            Assert.Equal(new Rect(100, 50, 200, 200), Render(emf).Bounds);
        }

        [Fact]
        public void The_world_transform_holds_until_restored_and_not_over_the_banner()
        {
            var emf = Emf(
                Emr(RecordType.EMR_SAVEDC),
                Emr(RecordType.EMR_SETWORLDTRANSFORM, 2f, 0f, 0f, 2f, 5f, 0f),
                Emr(RecordType.EMR_RECTANGLE, 0, 0, 10, 10),
                Emr(RecordType.EMR_RESTOREDC, -1),
                Emr(RecordType.EMR_RECTANGLE, 0, 0, 10, 10),
                Emr(RecordType.EMR_MODIFYWORLDTRANSFORM, 1f, 0f, 0f, 1f, 30f, 0f, 4));

            // Missing status makes the renderer draw a banner, drawn[2], after the records.
            var (context, bounds, _, _) = Render(emf, SymbolRequestStatus.Missing);

            var drawn = Drawn(context);
            // Scale 2 and shift 5 turn the 10 by 10 rectangle into 20 by 20 at 5,0. After
            // RESTOREDC -1, the next rectangle is back at 0,0.
            Assert.Equal(new Rect(5, 0, 20, 20), drawn[0].Bounds);
            Assert.Equal(new Rect(0, 0, 10, 10), drawn[1].Bounds);
            // The banner spans the bounds exactly, so the last record's shift of 30 must not reach
            // it.
            Assert.Equal(bounds.Left, drawn[2].Bounds.Left, 6);
            Assert.Equal(bounds.Right, drawn[2].Bounds.Right, 6);
        }

        [Fact]
        public void A_restore_to_an_earlier_save_undoes_the_saves_between()
        {
            // Restoring to -2 goes back two saves, past both the scale 3 and the scale 2, so the
            // rectangle draws untransformed.
            var emf = Emf(
                Emr(RecordType.EMR_SAVEDC),
                Emr(RecordType.EMR_SETWORLDTRANSFORM, 2f, 0f, 0f, 2f, 0f, 0f),
                Emr(RecordType.EMR_SAVEDC),
                Emr(RecordType.EMR_SETWORLDTRANSFORM, 3f, 0f, 0f, 3f, 0f, 0f),
                Emr(RecordType.EMR_RESTOREDC, -2),
                Emr(RecordType.EMR_RECTANGLE, 0, 0, 10, 10));

            Assert.Equal(new Rect(0, 0, 10, 10), Assert.Single(Drawn(Render(emf).Context)).Bounds);
        }

        [Fact]
        public void An_origin_set_back_to_zero_holds_in_the_optimised_form_too()
        {
            // The zero origins set last must hold after optimisation as well as after reading. The
            // bounds show the 200 by 200 window starting at zero.
            var emf = Emf(
                Emr(RecordType.EMR_SETWINDOWORGEX, 100, 50),
                Emr(RecordType.EMR_SETVIEWPORTORGEX, 10, 10),
                Emr(RecordType.EMR_SETWINDOWEXTEX, 200, 200),
                Emr(RecordType.EMR_SETVIEWPORTEXTEX, 100, 100),
                Emr(RecordType.EMR_SETWINDOWORGEX, 0, 0),
                Emr(RecordType.EMR_SETVIEWPORTORGEX, 0, 0),
                Emr(RecordType.EMR_RECTANGLE, 0, 0, 200, 200));

            RenderBoth(emf, out _);
            Assert.Equal(new Rect(0, 0, 200, 200), Render(emf).Bounds);
        }

        [Fact]
        public void A_clip_path_clips_what_follows()
        {
            // The bezier path becomes the clip of the next rectangle. It is never closed, so its
            // geometry has no Z.
            var emf = Emf(
                Emr(RecordType.EMR_BEGINPATH),
                Emr(RecordType.EMR_POLYBEZIER16, 0, 0, 0, 0, 4, (short)0, (short)0, (short)0, (short)50, (short)50, (short)50, (short)50, (short)0),
                Emr(RecordType.EMR_ENDPATH),
                Emr(RecordType.EMR_SELECTCLIPPATH, 5),
                Emr(RecordType.EMR_RECTANGLE, 0, 0, 90, 90));

            var rectangle = Assert.Single(Drawn(Render(emf).Context));

            Assert.Equal("F0 M0,0 C0,50 50,50 50,0", rectangle.WorldClip.Geometry.ToString());
        }

        [Fact]
        public void Each_symbol_recolours_the_white_stock_brush_and_pen_as_its_own()
        {
            var emf = Emf(
                Emr(RecordType.EMR_SELECTOBJECT, unchecked((int)0x80000000)),
                Emr(RecordType.EMR_SELECTOBJECT, unchecked((int)0x80000006)),
                Emr(RecordType.EMR_RECTANGLE, 10, 10, 90, 40));
            // Two renders of the same bytes show that one render's brushes are not shared with the
            // other.
            var first = Render(emf);
            var second = Render(emf);

            // Update returns true when something was recoloured. The first render's white stock
            // brush and pen both turn blue, while the second render still draws white.
            Assert.True(first.Brushes.Update(Colors.Blue, SkinTone.Default));

            var recoloured = Drawn(first.Context)[0];
            Assert.Equal(Colors.Blue, ColorOf(recoloured.Brush));
            Assert.Equal(Colors.Blue, ColorOf(recoloured.Pen.Brush));
            Assert.Equal(Colors.White, ColorOf(Drawn(second.Context)[0].Brush));
        }

        [Fact]
        public void A_truncated_metafile_draws_what_it_holds()
        {
            var emf = Emf(Emr(RecordType.EMR_RECTANGLE, 10, 10, 90, 40), Emr(RecordType.EMR_RECTANGLE, 20, 20, 30, 30));

            // Dropping the last 40 bytes leaves the first rectangle whole and loses the second.
            // Rendering still finishes without throwing, and the bounds stay 100 by 100.
            var (context, bounds, _, _) = Render(emf.Take(emf.Length - 40).ToArray());

            Assert.Equal(new Rect(0, 0, 100, 100), bounds);
            Assert.Single(Drawn(context));
        }
    }
}
