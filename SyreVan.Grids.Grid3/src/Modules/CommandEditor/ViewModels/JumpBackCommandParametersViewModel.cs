/*
 * Jump command editor whose test button sends the running app to the Back special target. It adds
 * nothing else to the base editor.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.CommandDefinition;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public class JumpBackCommandParametersViewModel : JumpCommandParametersViewModel
{
    public JumpBackCommandParametersViewModel(CommandViewModel command) : 
        base(command)
    {
    }

    public override void FollowJump()
    {
        GridApp.Navigation.JumpToTarget(SpecialJumpTarget.Back, null);
    }
}
