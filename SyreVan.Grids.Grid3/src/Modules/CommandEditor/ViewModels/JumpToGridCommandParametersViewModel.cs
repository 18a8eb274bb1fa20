/*
 * Edits the target grid name of a jump command and lets the user pick an existing grid or create a
 * new one. Grid reads and writes the name directly in the command's parameters. Summary depends on
 * Grid. Browse opens a grid browser and turns the user's choice into one grouped edit action on
 * the grid editor. The constructor builds platform-specific controls. It also raises the command's
 * computer-control warning again whenever the name or the grid set's list of grids changes.
 * FollowJump navigates the running app to the stored name.
 */
using System.Collections.Specialized;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

/// <summary>
/// A function for jumping to a grid
/// </summary>
public class JumpToGridCommandParametersViewModel : JumpCommandParametersViewModel
{
    public string Grid
    {
        // The parameters are the only storage. The setter raises a change notification so Summary
        // and the button caption refresh.
        get => BaseGridNameCommandDefinition.GetGridName(Command.Model.Parameters);
        set
        {
            BaseGridNameCommandDefinition.SetGridName(Command.Model.Parameters, value);
            NotifyOfPropertyChange(nameof(Grid));
        }
    }

    /// <inheritdoc />
    [DependsOn(nameof(Grid))]
    public override string Summary
    {
        get
        {
            // An empty or null name shows as "Jump to (not specified)", while a grid called "Menu"
            // gives "Jump to Menu".
            var gridName = string.IsNullOrEmpty(Grid)
                ? StringTranslator.T("(not specified)", "Grid Editor")
                : Grid;
            return string.Format(StringTranslator.T("Jump to {0}", "Grid Editor"), gridName);
        }
    }

    /// <summary>
    /// Initiates Grid Browser 
    /// </summary>
    private async void Browse()
    {
        GridBrowserResult? gr;
        // The tab is given the command definition cast to IGridNameCommandDefinition, and the grid
        // currently being edited.
        using (var viewModel = new SingleTabBrowserWindowViewModel(
                   _ => new ExistingGridTabViewModel(_, false, (IGridNameCommandDefinition)Command.Model.CommandDefinition, Editor!.Grid)))
        {
            var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
            await windowManager.ShowSingleTabBrowserWindowAsync(viewModel, Editor!.Parent);

            // A cancelled window leaves no result, so the method returns before any edit action is
            // built.
            gr = (GridBrowserResult?)viewModel.DialogResult;

            // Quit if the user cancelled
            if (gr == null)
            {
                return;
            }
        }

        // Grouping lets grid creation and the name change go to the editing context as one action.
        var editAction = new GridEditActionGroup();

        switch (gr)
        {
            // User selected a pre-existing grid
            case GridBrowserExistingGridResult:
                editAction.Add(new ChangeSettingAction<string>(() => Grid, g => Grid = g, gr.Caption));
                break;

            // User asked to create a new grid
            case GridBrowserNewGridResult newGrid:
                // The new grid is added to the grid set before the command is pointed at its name,
                // so the jump target exists once the group has run.
                editAction.Add(new CreateGridAction(newGrid, Editor!.GridSet.Grids, _ => { }));
                editAction.Add(new ChangeSettingAction<string>(() => Grid, g => Grid = g, newGrid.NewName));
                break;
        }

        Command.EditingContext.GridEditor.EditingContext.DoAction(editAction);
    }

    public JumpToGridCommandParametersViewModel(CommandViewModel command) : 
        base(command)
    {
        if (PlatformUtility.PlatformType == PlatformType.Grid)
        {
            // On the Grid platform, the button caption shows the grid name. The handler below
            // keeps that caption current.
            var buttonEditor = new ButtonCommandParameterEditorViewModel(Browse, Grid, ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions);
            AddItem(buttonEditor, StringTranslator.T("Grid", "Grid Editor"), 0);

            AddRemotelyUndoablePropertyChangedEventHandler(() => Grid, (sender, e) =>
            {
                buttonEditor.Caption = Grid;
            });
        }
        else
        {
            // Display the grid name/ID
            AddItem(new TextBlockCommandParameterEditorViewModel(() => Grid), 0);

            // Browse needs the grid editor, so the Browse button is only offered when one exists.
            if (Editor != null)
            {
                // Add a button to let the user browse
                AddItem(new ButtonCommandParameterEditorViewModel(Browse, StringTranslator.T("Browse", "Navigation"), ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions), 1);
            }
        }

        // Renaming the target can change whether the command warns. The command is therefore told
        // to re-evaluate its computer-control warning.
        AddRemotelyUndoablePropertyChangedEventHandler(() => Grid, (sender, e) =>
            Command.OnComputerControlWarningChanged(sender, true));

        if (Command.EditingContext.GridEditor != null)
        {
            // Adding or removing grids in the set can also affect the warning. The subscription is
            // registered with its removal delegate so it can be detached.
            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(
                h => Command.EditingContext.GridEditor.GridSet.Grids.CollectionChanged += h,
                h => Command.EditingContext.GridEditor.GridSet.Grids.CollectionChanged -= h,
                (sender, e) => Command.OnComputerControlWarningChanged(sender, true));
        }
    }

    /// <inheritdoc />
    public override void FollowJump()
    {
        // Reads the same parameter as the Grid getter. An unset name is passed to navigation
        // unchanged.
        var gridName = BaseGridNameCommandDefinition.GetGridName(Command.Model.Parameters);

        GridApp.Navigation.JumpToGrid(gridName);
    }
}
