/*
 * Base for jump command editors. Each subclass implements FollowJump. When the command has a grid
 * editor, a test button is added that calls FollowJump, with a caption from GetJumpLabel.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.CommandDefinition;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public abstract class JumpCommandParametersViewModel : CommandParametersViewModel
{
    public abstract void FollowJump();

    public GridEditorViewModelBase? Editor { get; }

    protected JumpCommandParametersViewModel(CommandViewModel command)
        : base(command)
    {
        Editor = command.EditingContext.GridEditor;

        if (Editor != null)
        {
            // GetJumpLabel is virtual and called from this constructor, so an override runs before
            // the subclass constructor body has executed.
            AddItem(new ButtonCommandParameterEditorViewModel(FollowJump, GetJumpLabel(), ButtonCommandParameterEditorViewModel.ButtonIcons.Test), 99);
        }
    }

    protected virtual string GetJumpLabel()
    {
        return StringTranslator.T("Follow Jump","Grid Editor");
    }
}
