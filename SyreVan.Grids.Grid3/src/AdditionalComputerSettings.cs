namespace SyreVan.Grids.Grid3
{
	using System;

	/// <summary>
	/// Defines options for a computer's additional settings.
	/// </summary>
	[Flags]
	public enum AdditionalComputerSettings
	{
		None = 0,
		EnvironmentControlSettings = 1,
		AccessorySettings = 2,
		All = ~0,
	}
}
