/*
 * Stands for the blank grid set option in the add-grid-set window: a result with an empty file
 * name and the default symbol. On import it creates a new user archive under NewFileName and fills
 * it with an empty grid set built from its language, columns, rows and the Modern theme.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    using GridExplorer.ViewModels;
    using Storage.Grid3;
    using Symbols;
    using static Storage.Grid3.GridSet;
    using static Translation.StringTranslator;

    internal class BlankGridSetSearchResultViewModel : GridSetResultViewModel
    {
        public BlankGridSetSearchResultViewModel(string language)
            : base(string.Empty, ".gridset", T("Empty grid set for editing from scratch.", "Add Grid Set Window"), language, DefaultGridSetSymbol, T("Blank Grid Set", "Add Grid Set Window"))
        {
        }

        public override void Import(System.Action<double> progressCallback, GridSetItemViewModel explorerPlaceholder)
        {
            using (var archive = GridApp.UserGridSets.CreateGridSet(NewFileName))
            {
                var gridSet = Create(archive, Language, Columns, Rows, Storage.Grid3.Styles.Theme.Modern);
                CustomiseAndSave(gridSet, progressCallback);
            }
        }
    }
}
