/*
 * Page command editor for "more words" that only allows button indexing when the edited grid's
 * word list is sorted as indexed.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public class MoreWordsCommandParametersViewModel : AutoContentPageCommandParametersViewModel
{
    public MoreWordsCommandParametersViewModel(CommandViewModel command) : 
        base(command)
    {
    }

    /// <summary>
    /// Is false when there is no grid editor, no word list, or any sorting other than Indexed.
    /// </summary>
    protected override bool HasIndexing => Command.EditingContext.GridEditor?.Grid.Model.Grid.WordList?.Sorting == WordListSorting.Indexed;

    protected override AutoContentPageDirection GetPageDirection()
    {
        var pageDirection = base.GetPageDirection();
        // An unsupported ButtonIndexing value falls back to PageForward. The fallback is also
        // written into the parameters, so reading the direction can change the stored command.
        if (pageDirection == AutoContentPageDirection.ButtonIndexing && !HasIndexing)
        {
            pageDirection = AutoContentPageDirection.PageForward;
            AutoContentPageCommandDefinition.SetPageDirection(Command.Model.Parameters, pageDirection);
        }

        return pageDirection;
    }
}
