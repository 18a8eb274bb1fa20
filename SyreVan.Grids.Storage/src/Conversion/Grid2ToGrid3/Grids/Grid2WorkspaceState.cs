/*
 * Six states, None (0) through InternetWebPage (5), numbered implicitly.
 */
namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
	public enum Grid2WorkspaceState
	{
		None,
		EmailNew,
		EmailEdit,
		SmsNew,
		InternetAddressBar,
		InternetWebPage
	}
}
