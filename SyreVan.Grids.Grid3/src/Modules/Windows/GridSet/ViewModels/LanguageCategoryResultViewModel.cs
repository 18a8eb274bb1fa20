/*
 * Builds a grid-set category entry for one language, titled with that language's display name and
 * shown with the language's symbol from the icon loader. If loading the symbol throws, the error
 * is logged and the entry is kept without an image, so a missing symbol does not stop the entry
 * being created.
 */
using System;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

public class LanguageCategoryResultViewModel :
    GridSetCategoryResultViewModelBase
{

    public LanguageCategoryResultViewModel(string languageCode) : base(LocaleNotFoundException.GetLanguageDisplayName(languageCode),null,100,null)
    {
        try
        {
            ImageSymbol = ServiceContainer.GlobalInstance.GetService<IIconLoader>().LoadLanguageSymbol(languageCode);
        }
        catch (Exception e)
        {
            Logger.Instance.ErrorFormat("Flag image for language {0} not found - {1}", languageCode, e);
        }
    }
}
