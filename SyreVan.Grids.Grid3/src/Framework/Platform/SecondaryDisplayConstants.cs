namespace SyreVan.Grids.Grid3.Framework.Platform
{
	public static class SecondaryDisplayConstants
	{
		/// <summary>
		/// Delay between sending images, to reduce stuttering
		/// </summary>
		public const int SendImageIntervalMs = 450;
	}
}
