namespace SyreVan.Grids.Grid3.Framework.Platform
{
	/// <summary>
	/// Enums for the different states of text
	/// </summary>
	public enum SpeechState
	{
		Starting,
		Speaking,
		Finishing
	}
}
