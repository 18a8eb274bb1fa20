namespace SyreVan.Grids.Grid3.Framework.Imaging
{
	using SyreVan.Common;
	using SyreVan.Symbols;

	/// <summary>
	/// Defines a predictor that is able to determine the correct color of a thumbnail based on the image's content
	/// </summary>
	public interface IThumbnailColourPredictor
	{
		/// <summary>
		/// Predicts the appropriate color of a thumbnail symbol.
		/// </summary>
		/// <param name="thumbnail">A streamed/stored image thumbnail symbol.</param>
		Color Predict(DataSymbol thumbnail);
	}
}
