/*
 * Stored enumerations for grids. Members after a name set to another member take that member's
 * number, so Colour is 0 and PictureCorner is 3.
 */
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
    public enum GridImageSource
    {
        NoPicture,
        SymbolReference,
        File
    }

    public enum GridPredictionSource
    {
        /// <summary>
        /// Because None is -1, numbering restarts so that Predictor is 0 and WordListAndPredictor
        /// is 2.
        /// </summary>
        None = -1,
        Predictor,
        WordList,
        WordListAndPredictor
    }
    
    public enum GridBackgroundStyle
    {
        SolidColor,
        VerticalGradient,
        HorizontalGradient,
        Image,
        Colour = SolidColor,
        PictureCorner = Image
    }

    public enum CellAutoContent
    {
        None,
        WordList,
        Prediction,
        Contacts,
        InternetFavourites,
        InternetLinks,
        SavedPhrases,
        PlayerScore,
    }
}
