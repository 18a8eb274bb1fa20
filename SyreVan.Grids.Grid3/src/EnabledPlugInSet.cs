namespace SyreVan.Grids.Grid3
{
	using System;

	/// <summary>
	/// Defines options for plugins, how they are laid out, and which should be enabled on this platform.
	/// </summary>
	[Flags]
	public enum EnabledPlugInSet
	{
		None = 0,
		Desktop = 1,
		IOS = 2,
		Medicare = 4,
		MedicareBionics = 8,
		Print = 16,
		LorreRa = 32,
		All = ~0,
	}
}
