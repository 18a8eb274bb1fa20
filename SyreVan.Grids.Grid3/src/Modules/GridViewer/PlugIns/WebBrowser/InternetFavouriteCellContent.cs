/*
 * A grid cell for one web favourite. Its caption is the cell text, and its image is the
 * favourite's favicon, or the library symbol named by StarSymbolReference when no favicon
 * resolves.
 */
using SyreVan.Grids.Grid3.App;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Host;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
	public class InternetFavouriteCellContent : CellContentBase
	{
		public const string StarSymbolReference = "[GRID3X]star.wmf";

		
		private readonly WebBrowserFavourite _favourite;

		public WebBrowserFavourite Favourite => this._favourite;

		public InternetFavouriteCellContent(WebBrowserFavourite favourite, bool createImageContent)
			: base(favourite.Caption, createImageContent ? GetFavIconSymbol(favourite) : null)
		{
			this._favourite = favourite;
		}

		public void SetFavIcon(byte[] data)
		{
			this.Image = new DataSymbol(data, "favicon.ico");
			// Writes the new icon into the favourite too, so it is stored with the user's
			// favourites.
			this._favourite.FavIcon.SetFromSymbol(this.Image);
		}

		public void OnFavouritesChanged()
		{
			// The image is rebuilt from a cloned file only when a favicon file exists; otherwise
			// the current image stays.
			if (this._favourite.FavIcon.File != null)
			{
				this._favourite.FavIcon.File = this._favourite.FavIcon.File.Clone();
				this.Image = GetFavIconSymbol(this._favourite);
			}
		}

    public static ISymbol GetFavIconSymbol(WebBrowserFavourite favourite)
    {
      return GridImageResolver.ResolveImage(favourite.FavIcon, false) ?? new LibrarySymbol( StarSymbolReference);
    }
	}
}
