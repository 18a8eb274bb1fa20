/*
 * A fixed table of stock objects keyed from 0x8000 upward, built once by the static constructor.
 * Brushes and pens are stored as platform objects, the font entries as the family name string, and
 * the palette as an int. The solid-colour brushes are also indexed by colour, so GetStockBrush can
 * return the shared stock brush for a colour when one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader
{
    internal static class StockObject
    {
        /// <summary>
        /// Values are of mixed types, so readers of StockObjects must check each value's type;
        /// 0x8009 has no entry.
        /// </summary>
        private static Dictionary<uint, object> _stockObjects;

        public static IEnumerable<KeyValuePair<uint, object>> StockObjects
        {
            get
            {
                return _stockObjects;
            }
        }

        static StockObject()
        {
            _stockObjects = new Dictionary<uint, object>();

            // white brush
            _stockObjects.Add(0x8000, PlatformFactory.CreateSolidColorBrush(Colors.White, true));
            
            // ltgray brush
            _stockObjects.Add(0x8001, PlatformFactory.CreateSolidColorBrush(Color.FromArgb(255, 192, 192, 192), true));
            
            // gray brush
            _stockObjects.Add(0x8002, PlatformFactory.CreateSolidColorBrush(Color.FromArgb(255, 128, 128, 128), true));
            
            // dkgray brush
            _stockObjects.Add(0x8003, PlatformFactory.CreateSolidColorBrush(Color.FromArgb(255, 64, 64, 64), true));
            
            // black brush
            _stockObjects.Add(0x8004, PlatformFactory.CreateSolidColorBrush(Colors.Black, true));

            // null brush
            _stockObjects.Add(0x8005, PlatformFactory.CreateSolidColorBrush(Colors.Transparent, true));

            // white pen
            _stockObjects.Add(0x8006, new MetafilePen() { Pen = PlatformFactory.CreatePen(PlatformFactory.CreateSolidColorBrush(Colors.White, false), 1, true) });
            
            // black pen
            _stockObjects.Add(0x8007, new MetafilePen() { Pen = PlatformFactory.CreatePen(PlatformFactory.CreateSolidColorBrush(Colors.Black, false), 1, true) });

            // null pen
            _stockObjects.Add(0x8008, new MetafilePen() { Pen = PlatformFactory.CreatePen(true) });

            // Every font entry, whatever its kind, is stored as the same family name, Courier.
            string fixedFont = String.Empty;

            // OEM_FIXED_FONT
            fixedFont = "Courier";
            _stockObjects.Add(0x800A, fixedFont);
            
            // ANSI_FIXED_FONT
            fixedFont = "Courier";
            _stockObjects.Add(0x800B, fixedFont);
            
            // ANSI_VAR_FONT
            fixedFont = "Courier";
            _stockObjects.Add(0x800C, fixedFont);

            // SYSTEM_FONT
            fixedFont = "Courier";
            _stockObjects.Add(0x800D, fixedFont);
            
            // DEVICE_DEFAULT_FONT
            fixedFont = "Courier";
            _stockObjects.Add(0x800E, fixedFont);

            // DEFAULT_PALETTE
            int defaultPalette = 0;
            // The default palette is only a placeholder int, 0.
            _stockObjects.Add(0x800F, defaultPalette);

            // SYSTEM_FIXED_FONT
            fixedFont = "Courier";
            _stockObjects.Add(0x8010, fixedFont);
            
            // DEFAULT_GUI_FONT
            fixedFont = "Courier";
            _stockObjects.Add(0x8011, fixedFont);

            // Only top-level solid brushes are indexed, not the brushes inside the pens.
            // ToDictionary throws on a repeated colour, so each stock brush needs a distinct
            // colour, or the type fails to initialise.
            var brushesOnlyObjectStore = _stockObjects.Select(x => x.Value).OfType<PlatformSolidColorBrush>();
            _stockBrushes = brushesOnlyObjectStore.ToDictionary(x => x.Color, x => x);
        }

        private static Dictionary<Color, PlatformSolidColorBrush> _stockBrushes;
        /// <summary>
        /// TryGetValue leaves result null when no stock brush has that colour, so callers get null
        /// for any other colour; color is only read.
        /// </summary>
        public static PlatformSolidColorBrush GetStockBrush(ref Color color)
        {
            PlatformSolidColorBrush result;
            _stockBrushes.TryGetValue(color, out result);
            return result;
        }
    }
}
