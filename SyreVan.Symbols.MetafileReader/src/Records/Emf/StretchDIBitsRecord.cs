using System;
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// <p>
/// The EMR_STRETCHDIBITS record specifies the transfer of pixels from a DIB to the playback device context, possibly
/// extending or contracting the pixels horizontally and vertically as they are transferred. [MS-EMF].
/// </p>
/// The graphics mode that is defined in the playback device context determines how pixels from the source rectangle are
/// combined with the pixels from the pixels in the destination rectangle to yield the resulting image.
/// <p/>
/// https://docs.microsoft.com/en-gb/openspecs/windows_protocols/ms-emf/71bc03c4-971b-4262-85b5-d4162093c905
/// </summary>
internal class StretchDIBitsRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        reader.ReadIgnoredBytes( drawingStateManager, 16

                                 /* RectL      - Bounds */
                               );

        var dest = new Rect( reader.ReadPoint32TruncatedTo16( drawingStateManager ), default( Size ) );

        reader.ReadIgnoredBytes( drawingStateManager, 16

                                 /* PointL - Src;
                                  * SizeL  - CSrc */
                               );

        var offBmiSrc   = reader.ReadUInt32();
        var cbBmiSrc    = reader.ReadUInt32();
        var offBitsSrc  = reader.ReadUInt32();
        var cbBitsSrc   = reader.ReadUInt32();

        reader.ReadIgnoredBytes( drawingStateManager, 8

                                 /* uint - UsageSrc;
                                  * uint - BitBltRasterOperation */
                               );

        dest.Width  = reader.ReadInt32();
        dest.Height = reader.ReadInt32();

        var remaining = reader.BaseStream.Length - reader.BaseStream.Position;
        var gapBytes  = (long) offBitsSrc - offBmiSrc - cbBmiSrc;

        if( gapBytes < 0 || (long) cbBmiSrc + gapBytes + cbBitsSrc > remaining )
            throw new InvalidDataException( "EMR_STRETCHDIBITS bitmap offsets or sizes lie outside the metafile data." );

        PlatformImage imageSource;

        using( var memoryStream = new MemoryStream() )
        {
            using( var writer = new BinaryWriter( memoryStream, System.Text.Encoding.ASCII, true ) )
            {
                writer.Write( 'B' );
                writer.Write( 'M' );
                writer.Write( 14u + cbBmiSrc + cbBitsSrc );
                writer.Write( (UInt16)0 );        // Reserved 1
                writer.Write( (UInt16)0 );        // Reserved 2
                writer.Write( 14u + cbBmiSrc );
                writer.Write( reader.ReadBytes( (int) cbBmiSrc ) );

                reader.ReadBytes( (int) gapBytes );

                writer.Write( reader.ReadBytes( (int) cbBitsSrc ) );
            }

            memoryStream.Seek( 0, SeekOrigin.Begin );

            imageSource = PlatformFactory.CreateImage( memoryStream, 0, 0, false );
        }

        drawingStateManager.DrawingContext.DrawImage( imageSource, dest );
        drawingStateManager.DrawingContext.AddDisposable( imageSource );
    }
}
