namespace SyreVan.Grids.Grid3
{
	using System;

	/// <summary>
	/// Defines options for platform features.
	/// </summary>
	[Flags]
	public enum FeatureFlags
	{
		GridGuide = 1,
		Spinnaker = 2,
	}
}
