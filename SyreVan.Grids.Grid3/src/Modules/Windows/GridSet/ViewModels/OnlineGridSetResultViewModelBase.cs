/*
 * Base for result entries that represent grid sets held online, adding the icon that marks a set
 * as shared, the icon's background colour and whether the set is already shared. One constructor
 * wraps an existing grid-set item. The other builds the entry from raw details and passes the base
 * the language's display name, looked up from the language code. By default the icon background is
 * opaque mid-grey and AlreadyShared is true.
 */
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Symbols;
using SyreVan.Grids.Grid3.Modules.Windows.Utility;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

public abstract class OnlineGridSetResultViewModelBase : GridSetResultViewModel
{
    public OnlineGridSetResultViewModelBase(GridSetItemViewModel gridSetItemViewModel) : base(gridSetItemViewModel, null)
    {
    }

    public OnlineGridSetResultViewModelBase(string name, string fileExtension, string description,
        string language, ISymbol symbol, Color? backgroundColor = null, string alternativeVersionGroup = null, ProductPurchase gridSetLicence = null)
        : base(
            name,
            fileExtension,
            description,
            language,
            symbol,
            LocaleNotFoundException.GetLanguageDisplayName(language),
            backgroundColor,
            alternativeVersionGroup,
            gridSetLicence)
    {
    }

    public abstract ISymbol SharedIcon { get; }
    public virtual Color IconBackgroundColor => Color.FromArgb(255, 128, 128, 128);
    public virtual bool AlreadyShared => true;
}
