/*
 * Builds CellViewModel instances from a caption, an optional symbol and an optional command. The
 * caption overload assembles a CellContentModel with text, image and at most one command. It wraps
 * that model in a content view model for the user's current language and the given style. It then
 * hands the result to the second overload, which places it on the grid.
 */
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public static class CellFabrication
    {
        public static CellViewModel CreateCell(Int32Rect pos, int rowCount, int columnCount, string caption, string symbolRef, Command command, GridSetStyle style, IUserLanguageProvider userLanguageProvider)
        {
            var model = new CellContentModel();
            // A null symbolRef gives a cell with no image. Otherwise the reference is wrapped with
            // a fixed prefix and a .wmf extension.
            var image = symbolRef == null ? null : new GridImage { SymbolReference = "[GRID3X]" + symbolRef + ".wmf" };
            model.CaptionAndImage = new CaptionAndImageCellContent(caption, caption, image);
            model.Commands = new CommandCollection(command != null ? new[] { command } : Enumerable.Empty<Command>());

            var viewModel = CellContentViewModelFactory.Create(userLanguageProvider.UserLanguage.Language, model, null, new CellStyleContentViewModel(new GridSetStyleViewModel(style), new StyleCellContent()), null, null, true, SyreVan.Grids.Storage.Grid3.GridSetSettings.WritingAreaActivation.Always);

            return CreateCell(pos, rowCount, columnCount, viewModel, userLanguageProvider);
        }

        public static CellViewModel CreateCell(Int32Rect pos, int rowCount, int columnCount, CellContentViewModel contentViewModel, IUserLanguageProvider userLanguageProvider)
        {
            // Width becomes ColumnSpan and Height becomes RowSpan. rowCount and columnCount are
            // passed to the CellViewModel unchanged.
            return new CellViewModel(new SyreVan.Grids.Storage.Grid3.Grids.Cell { X = pos.X, Y = pos.Y, RowSpan = pos.Height, ColumnSpan = pos.Width },
                contentViewModel, userLanguageProvider, null, rowCount, columnCount);
        }
    }
}
