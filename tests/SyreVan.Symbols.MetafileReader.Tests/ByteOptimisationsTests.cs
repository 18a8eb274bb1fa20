/*
 * Checks that the byte optimiser shrinks EMF files without changing what they draw. Optimised
 * reads an EMF with the reader the detector picks, which gathers ByteOptimisations while reading,
 * then applies them to the bytes. RenderBoth renders both forms and compares their bounds and
 * Describe's text of every drawing command; the other metafile tests reuse both helpers. The tests
 * cover unused records, numbers of several byte sizes, gradient triangles, and markers that set
 * bounds without being drawn.
 */
using System;
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records.Emf;
using SyreVan.Symbols.SymbolLibraryService;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileRendererTests;
using static SyreVan.Symbols.MetafileReader.Tests.MetafileWriter;

namespace SyreVan.Symbols.MetafileReader.Tests
{
    public class ByteOptimisationsTests
    {
        /// <summary>Reads an EMF as the optimiser does, and writes its optimised form.</summary>
        internal static byte[] Optimised(byte[] emf)
        {
            var stream = new MemoryStream(emf);
            // ReadMetafile must run first, since ByteOptimisations is read only afterwards. The
            // drawing context passed here is thrown away.
            var reader = ImageFormatDetector.GetMetafileReader(stream);
            reader.ReadMetafile(new BinaryReader(stream), new PlatformDrawingContext(), KnownPictureLibraries.Other, SkinTone.Default);
            return Optimise(emf, reader.ByteOptimisations);
        }

        /// <summary>
        /// Writes one line per drawing command: kind, rectangle, fill and pen colours, pen
        /// thickness, geometry, text and both transforms. Missing parts print empty, so two renders
        /// compare as plain strings.
        /// </summary>
        internal static string Describe(PlatformDrawingContext context) => string.Join("\n", context.Commands.Select(c =>
            $"{c.Kind} {c.Rect} {(c.Brush as PlatformSolidColorBrush)?.Color} {(c.Pen?.Brush as PlatformSolidColorBrush)?.Color} {c.Pen?.Thickness} {c.Geometry} {c.Text?.Text} {c.Transform} {c.WorldTransform}"));

        /// <summary>Renders an EMF and its optimised form, which must draw the same.</summary>
        internal static string RenderBoth(byte[] emf, out byte[] optimised)
        {
            optimised = Optimised(emf);
            var original = Render(emf);
            var fromOptimised = Render(optimised);
            // Bounds and every command must match, and a difference fails here before the caller's
            // own checks run.
            Assert.Equal(original.Bounds, fromOptimised.Bounds);
            Assert.Equal(Describe(original.Context), Describe(fromOptimised.Context));
            return Describe(original.Context);
        }

        [Fact]
        public void The_optimised_form_draws_the_same_in_fewer_bytes()
        {
            // Of these records, only the rectangle, the polygon and the filled path draw anything,
            // as the three lines checked below confirm. The optimised form must come in under half
            // the original size.
            var emf = Emf(RedBrushBluePen,
                Emr(RecordType.EMR_CREATEBRUSHINDIRECT, 3, 0, 0x00FF00, 0), // never selected
                Emr((RecordType)18, 1), // EMR_SETBKMODE: not read
                Emr(RecordType.EMR_SETPOLYFILLMODE, 1), // alternate already
                Emr(RecordType.EMR_SETPOLYFILLMODE, 2),
                Emr(RecordType.EMR_RECTANGLE, 10, 20, 600, -80),
                Emr(RecordType.EMR_POLYGON16, 0, 0, 0, 0, 3, (short)10, (short)-10, (short)500, (short)10, (short)-300, (short)4000),
                Emr(RecordType.EMR_BEGINPATH),
                Emr(RecordType.EMR_MOVETOEX, 5, 5),
                Emr(RecordType.EMR_POLYBEZIERTO16, 0, 0, 0, 0, 3, (short)10, (short)0, (short)20, (short)10, (short)200, (short)300),
                Emr(RecordType.EMR_CLOSEFIGURE),
                Emr(RecordType.EMR_ENDPATH),
                Emr(RecordType.EMR_FILLPATH, 0, 0, 0, 0),
                Emr(RecordType.EMR_DELETEOBJECT, 1));

            var drawn = RenderBoth(emf, out var optimised);

            Assert.Equal(3, drawn.Split('\n').Length);
            Assert.Equal(44, BitConverter.ToInt32(optimised, 4));
            Assert.True(optimised.Length < emf.Length / 2, $"{optimised.Length} of {emf.Length} bytes");
        }
    
        [Fact]
        public void Numbers_of_every_size_keep_their_value()
        {
            // Window extents of 2, 3 and 4 bytes once optimised.
            var emf = Emf(
                Emr(RecordType.EMR_SETVIEWPORTEXTEX, 100, 100),
                Emr(RecordType.EMR_SETWINDOWEXTEX, 20000, 3000000),
                Emr(RecordType.EMR_RECTANGLE, 10, 20, 600, 1000));

            // Re-encoding the extents must not change them. The bounds follow the window extent of
            // 20000 by 3000000, not the rectangle.
            RenderBoth(emf, out _);
            Assert.Equal(new Rect(0, 0, 20000, 3000000), Render(emf).Bounds);
        }

        [Fact]
        public void A_gradient_fill_keeps_its_triangles()
        {
            // One triangle over three vertices at (0,0), (100,0) and (0,100), joined by the
            // indices 0, 1 and 2 at the end.
            var emf = Emf(Emr(RecordType.EMR_GRADIENTFILL, 0, 0, 0, 0, 3, 1, 2,
                0, 0, (short)0, (short)-256, (short)0, (short)0,
                100, 0, (short)0, (short)-256, (short)0, (short)0,
                0, 100, (short)0, (short)-256, (short)0, (short)0,
                0, 1, 2));

            var drawn = RenderBoth(emf, out _);

            // The triangle draws as a geometry in the 100 by 100 box of its vertices, in the order
            // of its indices.
            Assert.StartsWith("Geometry 0,0,100,100 #00FF00FF", drawn);
            Assert.Contains("M0,0 L100,0 L0,100 Z", drawn);
        }

        [Fact]
        public void Widgit_markers_widen_the_bounds_and_are_not_drawn()
        {
            // Drawing with this brush makes a marker. Its rectangle from 110 to 120 widens the
            // bounds to 130 by 120 but is not drawn.
            var markerBrush = Emr(RecordType.EMR_CREATEBRUSHINDIRECT, 1, 0, 0xFF00FF, 0);
            var emf = Emf(markerBrush,
                Emr(RecordType.EMR_SELECTOBJECT, 1),
                Emr(RecordType.EMR_RECTANGLE, 110, 110, 120, 120),
                Emr(RecordType.EMR_SELECTOBJECT, unchecked((int)0x80000004)),
                Emr(RecordType.EMR_RECTANGLE, 10, 10, 90, 40));

            var drawn = RenderBoth(emf, out var optimised);

            Assert.Equal(new Rect(0, 0, 130, 120), Render(emf).Bounds);
            // Only the second rectangle is drawn: its corners 10,10 and 90,40 become position
            // 10,10 and size 80 by 30.
            Assert.StartsWith("Rectangle 10,10,80,30 #000000FF", drawn);
            Assert.Single(drawn.Split('\n'));
            Assert.True(optimised.Length < 60);
        }
    }
}
