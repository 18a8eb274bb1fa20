/*
 * Holds the short string identifiers of the known picture libraries as public static fields, so
 * other code can name a library by member instead of repeating its literal. Each value listed here
 * is exactly six characters long, made of lower-case letters, digits or '#'. A new entry added to
 * this list should follow the same shape.
 */
using System;

namespace SyreVan.Grids.Storage.Common
{
    public static class KnownPictureLibraryIds
    {
        public static String MyPictures = "mypict";
        public static String PCS = "mjpcs#";
        public static String Widgit = "widgit";
        public static String SymbolStix = "sstix#";
        public static String Snaps = "ssnaps";
        public static String Grid2 = "grid2x";
        public static String Grid3 = "grid3x";
        public static String Bliss = "blissx";
        public static String MakatonSigns = "maksig";
        public static String MakatonSymbols = "maksym";
        public static String Arasaac = "arasaa";
        public static String DBur = "dbr#he";
        public static String Metacom = "metacm";
        public static String InteractiveLearning = "interl";
        public static String Symoji = "symoji";
        public static String EyeGaze = "eyegaz";
        public static String TawasolSymbols = "tawasl";
        public static String PCSHighContrast = "pcshc#";
        public static string SeeSensePictures = "sesens";
    }
}
