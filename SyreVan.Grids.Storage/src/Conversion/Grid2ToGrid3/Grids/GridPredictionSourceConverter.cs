using System;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    /// <summary>
    /// Converter from Grid2 format grid prediction sources to Grid 3 format grid prediction sources.
    /// </summary>
    public static class GridPredictionSourceConverter
    {
        /// <summary>
        /// Converts a Grid2 format grid prediction source to a Grid3 format grid prediction source.
        /// </summary>
        public static Grid3.Grids.GridPredictionSource Convert(Grid2.Grids.GridPredictionSource g2GridPredictionSource)
        {
            switch (g2GridPredictionSource)
            {
                case Grid2.Grids.GridPredictionSource.None: return Grid3.Grids.GridPredictionSource.None;
                case Grid2.Grids.GridPredictionSource.Predictor: return Grid3.Grids.GridPredictionSource.Predictor;
                case Grid2.Grids.GridPredictionSource.WordList: return Grid3.Grids.GridPredictionSource.WordList;
                case Grid2.Grids.GridPredictionSource.WordListAndPredictor: return Grid3.Grids.GridPredictionSource.WordListAndPredictor;
                default: throw new ArgumentOutOfRangeException(nameof(g2GridPredictionSource));
            }
        }

        /// <summary>
        /// Converts a Grid3 format grid prediction source back to a Grid2 format grid prediction source.
        /// </summary>
        public static Grid2.Grids.GridPredictionSource ConvertBack(Grid3.Grids.GridPredictionSource g3GridPredictionSource)
        {
            switch (g3GridPredictionSource)
            {
                case Grid3.Grids.GridPredictionSource.None: return Grid2.Grids.GridPredictionSource.None;
                case Grid3.Grids.GridPredictionSource.Predictor: return Grid2.Grids.GridPredictionSource.Predictor;
                case Grid3.Grids.GridPredictionSource.WordList:
                case Grid3.Grids.GridPredictionSource.LastSuggestedAndWordList: return Grid2.Grids.GridPredictionSource.WordList;
                case Grid3.Grids.GridPredictionSource.WordListAndPredictor: return Grid2.Grids.GridPredictionSource.WordListAndPredictor;
                default: throw new ArgumentOutOfRangeException(nameof(g3GridPredictionSource));
            }
        }
    }
}
