/*
 * A folder entry that groups grid sets and keeps the user and the archive collection the sets came
 * from. Its one name is used for all three name arguments of the base class, and it has no group
 * name.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class GridSetFolderCategoryResultViewModel : CategoryResultViewModelBase
{
    public UserViewModel User { get; }
    public GridSetArchiveCollection UserGridSets { get; }

    /// <summary>
    /// Joins the captions of the folder's items. For items Alpha and Beta the result is "A folder
    /// containing Alpha, Beta."; an empty folder gives "A folder containing .".
    /// </summary>
    public string DisplayDescription =>
        string.Format(StringTranslator.T("A folder containing {0}.", "Add Grid Set Window"), string.Join(", ", Model.Select(g => g.Caption).ToArray()));

    public Common.Color BackgroundColour => CommonColors.FolderBackgroundColor;

    /// <summary>Initialises a new instance of the <see cref="GridSetFolderCategoryResultViewModel"/> class.</summary>
    public GridSetFolderCategoryResultViewModel(GridSetArchiveCollection gridSetArchiveCollection, UserViewModel user, string name, ISymbol symbol, CategoryResultViewModelBase parent)
        : base(name, name, name, 0, symbol, parent, null)
    {
        User = user;
        UserGridSets = gridSetArchiveCollection;
    }

    public override bool ShowCaption => false;

    /// <summary>
    /// Has the same parameters as GridSetCategoryResultViewModel's constructor, so a factory can
    /// build child entries of that type or another category type.
    /// </summary>
    public delegate CategoryResultViewModelBase CreateResultDelegate(
        GridSetItemViewModel gridSetItemViewModel,
        UserViewModel user,
        GridSetFolderCategoryResultViewModel parent,
        string folderGroupName);
}
