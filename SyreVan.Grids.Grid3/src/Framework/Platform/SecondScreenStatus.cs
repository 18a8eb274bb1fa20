namespace SyreVan.Grids.Grid3.Framework.Platform
{
	/// <summary>
	/// Defines states of a second display
	/// </summary>
	public enum SecondScreenStatus
	{
		On, Off, Sleep
	}
}
