using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.IO;
using SyreVan.Symbols.MetafileReader.Records;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyreVan.Symbols.MetafileReader
{
    internal static class MetafileRenderer
    {
        /// <summary>
        /// Reads a stream of bytes as a symbol.
        /// </summary>
        /// <param name="drawingContext"><see cref="PlatformDrawingContext"/> that the data should be drawn into.</param>
        /// <param name="pictureLibrary"><see cref="KnownPictureLibraries"/> for knowing the source of the symbol.</param>
        /// <param name="skinToneOverride"><see cref="SkinTone"/> to override the color rendering.</param>
        /// <param name="imageData"><see cref="Stream"/> of bytes containing the symbol.</param>
        /// <param name="symbolResult"><see cref="SymbolResult"/> containing status information.</param>
        /// <param name="licenceBanners">Enumeration of display banner options.</param>
        public static void Render(PlatformDrawingContext drawingContext, KnownPictureLibraries pictureLibrary, SkinTone skinToneOverride, Stream imageData, SymbolResult symbolResult, LicenceBanners licenceBanners, out Rect bounds, out MetafileBrushes? solidColorBrushes, out byte[] pureBitmap, bool allowPureBitmap)
        {
            string? bannerText = null;
            switch (symbolResult.RequestStatus)
            {
                case SymbolRequestStatus.MissingParent:
                case SymbolRequestStatus.Missing:
                    bannerText = StringTranslator.T("Missing"); // Could not find symbol
                    break;
                default:
                    bannerText = LicenceBanner.GetText(symbolResult.Licence, licenceBanners);
                    break;
            }

            MemoryStream? memoryStream = null;
            if (!imageData.CanSeek)
            {
                memoryStream = new MemoryStream();
                imageData.CopyTo(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);
                imageData = memoryStream;
            }

            try
            {
                var reader = ImageFormatDetector.GetMetafileReader(imageData);

                if (reader != null)
                {
                    using (BinaryReader binaryReader = new BinaryReader(imageData, System.Text.Encoding.Default, true))
                    {
                        bounds = reader.ReadMetafile(binaryReader, drawingContext, pictureLibrary, skinToneOverride);
                    }
                    solidColorBrushes = reader.SolidColorBrushes;
                }
                else
                {
                    solidColorBrushes = null;

                    try
                    {
                        imageData.Seek(0, SeekOrigin.Begin);
                        var image = PlatformFactory.CreateImage(imageData, 0, 0, true);
                        bounds = new Rect(0, 0, image.Width, image.Height);

                        //Symbols of this type can have a pure bitmap cached so that the avid can just use that.
                        //This currently doesn't support the licence banners or missing symbols so test for them first
                        if (allowPureBitmap) 
                        {
                            if(string.IsNullOrWhiteSpace(bannerText))
                            {
                                imageData.Seek(0, SeekOrigin.Begin);
                                var bytes = memoryStream?.ToArray() ?? imageData.ToBytes();
                                pureBitmap = bytes;
                                drawingContext.AddDisposable(image);
                                return;
                            }
                        }

                        drawingContext.DrawImage(image, bounds);
                        drawingContext.AddDisposable(image);
                    }
                    catch
                    {
                        bounds = Rect.Empty;
                    }                    
                }
            }
            finally
            {
                memoryStream?.Dispose();
            }

            pureBitmap = null;
            LicenceBanner.Draw(drawingContext, ref bounds, bannerText);
        }
    }
}
