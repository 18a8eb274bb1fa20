/*
 * Holds each used solid colour brush of a read metafile, paired with the colour it had when read,
 * so the brushes can be recoloured in place later, always starting from that first colour. Update
 * chooses between monochrome recolouring and skin-tone conversion and reports whether anything
 * changed.
 */
using SyreVan.Common;
using SyreVan.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Symbols.MetafileReader
{
    internal class MetafileBrushes : List<Tuple<Color, PlatformSolidColorBrush>>
    {
        private readonly SymbolLibraryService.KnownPictureLibraries _pictureLibrary;
        private readonly SkinTone _skinToneOverride;

        public MetafileBrushes(SymbolLibraryService.KnownPictureLibraries pictureLibrary, SkinTone skinToneOverride, IEnumerable<Tuple<Color, PlatformSolidColorBrush>> collection)
            : base(collection)
        {
            _pictureLibrary = pictureLibrary;
            _skinToneOverride = skinToneOverride;
        }

        /// <summary>
        /// Returns true if at least one brush got a new colour. An empty list counts as monochrome
        /// and returns false.
        /// </summary>
        public bool Update(Color monochromeSymbolColor, SkinTone defaultSkinTone)
        {
            bool colourChanged = false;

            // Transparent parts of a monochrome symbol should never change their color
            if (this.All(b => b.Item1 == Colors.White || b.Item1 == Colors.Transparent))
            {
                foreach (var brush in this)
                {
                    // Transparent originals are skipped, and every other brush in this branch was
                    // white, so it takes the monochrome colour.
                    if (brush.Item1 != Colors.Transparent)
                        if (brush.Item2.Color != monochromeSymbolColor)
                        {
                            brush.Item2.Color = monochromeSymbolColor;
                            colourChanged = true;
                        }
                }
            }
            else
            {
                // An override of Default defers to the skin tone the caller passes in.
                var skinTone = _skinToneOverride == SkinTone.Default ? defaultSkinTone : _skinToneOverride;

                foreach (var brush in this)
                {
                    var newColor = SkinToneConverter.ConvertSkinColor(brush.Item1, skinTone, _pictureLibrary);
                    if (brush.Item2.Color != newColor)
                    {
                        brush.Item2.Color = newColor;
                        colourChanged = true;
                    }
                }
            }

            return colourChanged;
        }
    }
}
