/*
 * Provides the sidebar pane that exposes the editor's create-cell command, and static helpers that
 * turn a command browser pick into a group of undoable grid edit actions. ShowCommandBrowser
 * either skips the window for insert-text on a single empty cell, or shows the browser through the
 * window manager and passes its dialog result to HandleCommandBrowserResult. That method sends
 * animation and special-cell picks to CreateSpecialCell, which makes one action per selected cell.
 * It adds a grid-creation action for new grids, picks a target cell only when one cell is selected
 * and the owner is not one of several non-cell owners, and then maps the pick to one creation
 * action with ConvertToCreateActionCellAction. Styles and language come from the editor's grid
 * set, or from built-in defaults when no editor is given.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Modal;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Letters.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.RT;
using SyreVan.Services;
using SyreVan.Text;
using SyreVan.Translation;
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar
{
    public class CreateSidebarViewModel : SidebarViewModel
    {
        /// <summary>
        /// The command belongs to the editor passed to the constructor; this pane only exposes it
        /// for binding.
        /// </summary>
        private readonly ICommand _createCellCommand;

        public override string Name => "Create cell".T("Grid Editor Buttons");

        public ICommand CreateCellCommand => _createCellCommand;

        public CreateSidebarViewModel(GridEditorViewModelBase gridEditorViewModel)
        {
            _createCellCommand = gridEditorViewModel.CreateCellCommand;
        }

        /// <summary>
        /// A null result gives an empty group. Animation and special-cell results return their own
        /// group straight away, so no creation action for the current cell is added. A new-grid
        /// result gives two actions, CreateGridAction first and then the jump cell action.
        /// </summary>
        internal static GridEditActionGroup HandleCommandBrowserResult(CommandEditingContext context, SearchResultViewModelBase result)
        {
            var actionGroup = new GridEditActionGroup();

            if (result != null)
            {
                var editor = context.GridEditor;

                if (result is AnimationSearchResultViewModel animation)
                {
                    return CreateSpecialCell(editor, AnimationLiveCellInfo.Instance, AnimationLiveCellInfo.Instance.CellSubType, animation.Model);
                }

                // Only thumbnails whose value is a special cell definition are caught here. Other
                // thumbnails fall through to ConvertToCreateActionCellAction, which casts the
                // value to CommandDefinition.
                if (result is CommandDefinitionThumbnailViewModel c
                    && c.Value is ISpecialCellInfo special)
                {
                    return CreateSpecialCell(editor, special.Info, special.Info.CellSubType, null);
                }

                if (result is GridBrowserNewGridResult newGrid)
                {
                    // The callback given to CreateGridAction does nothing.
                    actionGroup.Add(new CreateGridAction(newGrid, context.GridEditor.GridSet.Grids, _ => { }));
                }

                // This stays null when the owner is a grid, auto content cell, switch, accessible
                // buttons or auto repeat command, or when the selection is not a single cell, and
                // the creation action then gets a null cell.
                EditableCellViewModel currentCell = null;

                if (context.GridEditor != null 
                    && context.CommandListOwner != CommandEditor.CommandListOwners.Grid
                    && context.CommandListOwner != CommandEditor.CommandListOwners.AutoContentCell
                    && context.CommandListOwner != CommandEditor.CommandListOwners.Switch
                    && context.CommandListOwner != CommandEditor.CommandListOwners.AccessibleButtons
                    && context.CommandListOwner != CommandEditor.CommandListOwners.AutoRepeatCommand
                    && context.GridEditor.HasSingleSelectedCell)
                {
                    currentCell = context.GridEditor.SelectedCells.Single();
                }

                // ConvertToCreateActionCellAction throws ArgumentOutOfRangeException for result
                // types it cannot map, and the exception is not caught here.
                actionGroup.Add(ConvertToCreateActionCellAction(result, editor, currentCell));
            }

            return actionGroup;
        }

        /// <summary>
        /// For insert-text on a single empty cell no window opens: the command is wrapped in a
        /// thumbnail and handled at once. Otherwise the browser is shown with the context's parent
        /// closable and awaited. Its result is read inside the using block, before the view model
        /// is disposed.
        /// </summary>
        internal static async Task<GridEditActionGroup> ShowCommandBrowser(CommandEditingContext context, CommandBrowserState state, CommandDefinition command)
        {
            if (command == InsertTextCommandDefinition.Instance && context.CommandListOwner == CommandEditor.CommandListOwners.SingleEmptyCell)
            {
                return HandleCommandBrowserResult(context, new CommandDefinitionThumbnailViewModel(command, null, PlatformFlowDirection.LeftToRight, null));
            }

            using (var commandBrowserViewModel = new SelectCommandWindowViewModel(context, state, CommandDefinitionProvider.Instance, command))
            {
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowCommandBrowser(commandBrowserViewModel, context.ParentClosable);
                return HandleCommandBrowserResult(context, commandBrowserViewModel.DialogResult);
            }
        }

        /// <summary>
        /// Each selected cell gets a CreateSpecialCellAction carrying the definition's cell type,
        /// category and commands, plus the given sub-type and sub-sub-type.
        /// </summary>
        private static GridEditActionGroup CreateSpecialCell(GridEditorViewModelBase editor, ISpecialCellInfoDefinition special, string cellSubType, string cellSubSubType)
        {
            return new GridEditActionGroup(editor.SelectedCells.Select(c => new CreateSpecialCellAction(c, special.CellType, cellSubType, cellSubSubType, special.Category, special.Commands)));
        }

        /// <summary>
        /// Checks run in order and the first matching result type wins. When nothing matches, an
        /// optional ICreateCellActionFactory service is asked. If that service is absent or returns
        /// null, ArgumentOutOfRangeException is thrown.
        /// </summary>
        private static CreateActionCellAction ConvertToCreateActionCellAction(SearchResultViewModelBase result, GridEditorViewModelBase editor, EditableCellViewModel cell)
        {
            if (result is CommandDefinitionThumbnailViewModel commandDefinitionThumbnailViewModel)
            {
                // Special-cell thumbnails are handled before this point. Any other value that is
                // not a CommandDefinition makes this cast throw InvalidCastException.
                var commandDefinition = (CommandDefinition)commandDefinitionThumbnailViewModel.Value;

                if (commandDefinition == InsertTextCommandDefinition.Instance)
                {
                    // Insert-text makes a write-cell-text action with the built-in "Vocab cell"
                    // style instead of a plain command cell.
                    return new CreateWriteCellTextAction(cell, GetGridSetStyle(editor, "Vocab cell"), GetLanguage(editor), commandDefinition);
                }

                var commandItem = new Command(commandDefinition);
                // A new activation order command is numbered one past the highest order in the
                // cell's grid. Orders 1 and 3 give 4. With none, FirstOrDefault yields the default
                // value, e.g. 0 for an int, so the first gets 1. Without a cell the default
                // parameters are kept.
                if (commandDefinition == ActivationOrderCommandDefinition.Instance && cell != null)
                {
                    // Cells whose command model is null are skipped.
                    var highestOrder = cell.Grid.Cells.Select(x => x.Content.CommandsContent.Model).Where(m => m != null)
                        .SelectMany(m => m.Where(c => c.CommandDefinition == ActivationOrderCommandDefinition.Instance))
                        .Select(c => ActivationOrderCommandDefinition.GetOrder(c.Parameters)).OrderByDescending(o => o)
                        .FirstOrDefault();

                    ActivationOrderCommandDefinition.SetOrder(commandItem.Parameters, highestOrder + 1);
                }

                return new CreateActionCellAction(cell, commandItem, null, null, null, GetLanguage(editor));
            }

            // A grid browser result that is neither a new nor an existing grid falls through to
            // the later checks.
            if (result is GridBrowserResult gridBrowserResult)
            {
                if (gridBrowserResult is GridBrowserNewGridResult newGrid)
                {
                    // A new grid is jumped to by its new name, an existing one by its caption. The
                    // picture search service is passed only when the grid set shows symbols.
                    return new CreateJumpCellAction(cell, newGrid.NewName, gridBrowserResult.CommandDefinition, editor.GridSet.Settings.ShowSymbols ? editor.GridSet.TextProcessor.PictureSearchService : null);
                }

                if (gridBrowserResult is GridBrowserExistingGridResult existingGrid)
                {
                    return new CreateJumpCellAction(cell, gridBrowserResult.Caption, gridBrowserResult.CommandDefinition, editor.GridSet.Settings.ShowSymbols ? editor.GridSet.TextProcessor.PictureSearchService : null);
                }
            }

            if (result is GridByNameBrowserCommandResult gridByNameBrowserCommandResult)
            {
                // This jump action always gets a null cell and no picture search service, whatever
                // cell is selected.
                return new CreateJumpCellAction(null, gridByNameBrowserCommandResult.NewName, JumpToGridCommandDefinition.Instance, null);
            }

            if (result is GridBrowserCommandResult gridBrowserCommandResult)
            {
                return new CreateActionCellAction(cell, new Command(gridBrowserCommandResult.Model), null, null, null, GetLanguage(editor));
            }
            
            if (result is TextEditorResult textEditorResult)
            {
                return new CreateVocabCellAction(cell, GetGridSetStyle(editor, "Vocab cell"), textEditorResult.Model);
            }
            
            if (result is LetterResult letterResult)
            {
                return new CreateInsertCharacterCellAction(cell, GetGridSetStyle(editor, "Keyboard key"), letterResult);
            }

            if (result is InteractiveLearningAnimationActionResultViewModel animationAction)
            {
                return new CreateActionCellAction(cell, animationAction.CreateCommand(), animationAction.Caption, animationAction.ImageSymbol, null, GetLanguage(editor));
            }

            if (result is SymojiAnimationActionResultViewModel symoji)
            {
                return new CreateActionCellAction(cell, symoji.CreateCommand(), symoji.Caption, symoji.ImageSymbol, null, GetLanguage(editor));
            }

            var action = ServiceContainer.GlobalInstance.GetServiceOrDefault<ICreateCellActionFactory>()?.CreateAction(result, editor, cell);
            if (action != null) return action;

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Without an editor, a fresh style is built by name from the factory. With one, the grid
        /// set's built-in style of that name is used.
        /// </summary>
        private static GridSetStyleViewModel GetGridSetStyle(GridEditorViewModelBase editor, string style)
        {
            return editor == null
                ? new GridSetStyleViewModel(GridSetStyleFactory.CreateStyle(style))
                : editor.GridSet.GridSetStyles.GetBuiltInStyle(style);
        }

        /// <summary>
        /// Uses the grid set's language when there is an editor, and otherwise the name of the UI
        /// locale from the translation service.
        /// </summary>
        private static string GetLanguage(GridEditorViewModelBase editor)
        {
            return editor == null
                ? ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(true).Name
                : editor.GridSet.Settings.Language;
        }
    }
}
