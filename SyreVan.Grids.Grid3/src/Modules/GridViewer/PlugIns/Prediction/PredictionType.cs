/*
 * Members run 0 to 5 implicitly, and Background is set to 6 explicitly.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
  public enum PredictionType
  {
    WordCompletion,
    WordList,
    SpelledLike,
    SoundsLike,
    Conjugations,
    Symbols,
    Background = 6
  }
}
