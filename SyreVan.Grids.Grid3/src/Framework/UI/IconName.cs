namespace SyreVan.Grids.Grid3.Framework.UI
{
	/// <summary>
	/// Defines the name of an icon to be loaded from a corresponding icon library.
	/// </summary>
	public enum IconName
	{
		ImageSearch = 0,
		Style,
		Font,
		Eyedropper,
		CellClear,
		Retry,
		User,
		UserAdd,
		Dropbox,
		Lorladex,
		TeamViewer,
		ApplyAll,
		Globe,
	}
}
