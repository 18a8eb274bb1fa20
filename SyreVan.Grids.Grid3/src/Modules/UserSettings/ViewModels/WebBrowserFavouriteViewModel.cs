/*
 * Wraps one stored web browser favourite for binding. Url and Caption write straight through to
 * the model and raise change notifications, while the icon is read from the model and changed in
 * place through SetFavIcon.
 */
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class WebBrowserFavouriteViewModel : ViewModelBase, ISynchronisingViewModel<WebBrowserFavourite>
    {
        public WebBrowserFavourite Model { get; }

        public string Url
        {
            get => Model.Url;
            set
            {
                Model.Url = value;
                NotifyOfPropertyChange(() => Url);
            }
        }

        public string Caption
        {
            get => Model.Caption;
            set
            {
                Model.Caption = value;
                NotifyOfPropertyChange(() => Caption);
            }
        }

        public GridImage FavIcon => Model.FavIcon;

        public ISymbol FavIconSymbol => InternetFavouriteCellContent.GetFavIconSymbol(Model);

        public WebBrowserFavouriteViewModel(WebBrowserFavourite model)
        {
            Model = model;
        }

        public void SetFavIcon(ISymbol symbol)
        {
            // The model's existing GridImage is updated from the symbol, and only FavIconSymbol is
            // notified, not FavIcon.
            FavIcon.SetFromSymbol(symbol);
            NotifyOfPropertyChange(() => FavIconSymbol);
        }
    }
}
