/*
 * Shows a grid's command list as collapsible view models and adds new commands through a command
 * browser. The constructor wraps the context's CommandCollection in a synchronising collection
 * whose entries are created open, then collapses them all when there are more than three. For an
 * auto content cell, a pagination sidebar is added unless the paginator's source is an
 * EditingAutoContentSource. Add awaits the browser's action group, retargets cell-creating actions
 * at this command list, and executes the group directly or through the editor's editing context.
 * Changes to the list extend the auto content selection and refresh the drag handle's visibility.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar {
    /// <summary>
    /// A sidebar viewmodel for <see cref="CommandViewModel"/>s.
    /// </summary>
    public class CommandSidebarViewModel : SidebarViewModel {
        private readonly CommandEditingContext _context;
        private readonly Func<CommandDefinition, Task<GridEditActionGroup>> _showCommandBrowser;
        private ObservableViewModelSynchronisingCollection<CommandViewModel, Command> _items;
        private ICommand _addItem;
        public ObservableViewModelSynchronisingCollection<CommandViewModel, Command> Items {
            get {
                return _items;
            }
            // Moves the CollectionChanged subscription from the old collection to the new one, so
            // only the current collection drives HandleItemsChanged.
            set {
                if (_items != value) {
                    if (_items != null) {
                        _items.CollectionChanged -= HandleItemsChanged;
                    }
                    _items = value;
                    if (_items != null) {
                        _items.CollectionChanged += HandleItemsChanged;
                    }
                    // IsDragHandleVisible is derived from Items.Count, so it must be re-raised
                    // whenever the collection is replaced.
                    NotifyOfPropertyChange("IsDragHandleVisible");
                    NotifyOfPropertyChange("Items");
                }
            }
        }

        protected void HandleItemsChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (EditorViewModel != null) {
                SelectionHelper.ExtendAutoContentSelection(EditorViewModel);
            }
            NotifyOfPropertyChange(() => IsDragHandleVisible);
        }

        public GridEditorViewModelBase EditorViewModel { get; }
        public AutoContentPaginationSidebarViewModel Pagination { get; }
        public override string Name { get; }
        public string Information { get; }
        public bool IsAddItemVisible { get; }

        public bool IsDragHandleVisible {
            get {
                // Items is assigned in the constructor, so it is non-null here. For example, two
                // commands give true, and one or zero give false.
                return Items.Count > 1;
            }
        }
        public CommandSidebarViewModel(CommandEditingContext context, string name,
                                       Func<CommandDefinition, Task<GridEditActionGroup>> showCommandBrowser,
                                       string information = null,
                                       bool isAddItemVisible = true,
                                       GridViewer.ViewModels.CellParametersViewModel liveCellParameters = null, 
                                       ILiveCellInfoDefinition liveCellInfo = null) {
            _context = context;
            EditorViewModel = context.GridEditor;
            Commands = context.Commands;
            Name = name;
            _showCommandBrowser = showCommandBrowser;
            Information = information;
            IsAddItemVisible = isAddItemVisible;
            // CellParameters stays null unless both live cell arguments are supplied.
            if (liveCellParameters!=null && liveCellInfo!=null) CellParameters = AddDisposable(CellParametersFactory.CreateViewModel(liveCellInfo, liveCellParameters.Model, context.GridEditor));
            Dictionary<System.Type, System.Func<Command, CommandViewModel>> creators;

            // If the sidebar is for the Autocontent Cell, we need a pagination viewmodel
            // in the sidebar.
            if (_context.CommandListOwner==CommandListOwners.AutoContentCell) {
                var paginator = EditorViewModel.Grid.AutoContentPaginators[EditorViewModel.SelectedAutoContentType];
                if (!(paginator.Source is EditingAutoContentSource)) Pagination = new AutoContentPaginationSidebarViewModel(paginator);
            } 

            creators = new Dictionary<System.Type, System.Func<Command, CommandViewModel>>
            {
                {typeof (Command), CreateCommandViewModel},
            };
            // The creators map the Command type to CreateCommandViewModel, so each synchronised
            // entry starts open.
            Items = AddDisposable(new ObservableViewModelSynchronisingCollection<CommandViewModel, Command>(
                                      creators,
                                      Commands, true));

            // With four or more commands, for example, every entry is collapsed, while three or
            // fewer stay open as created.
            if (Items.Count>3) foreach (var x in Items) x.IsOpen=false;
        }

        private CommandViewModel CreateCommandViewModel(Command command) {
            return new CommandViewModel(_context, command) {IsOpen = true};
        }

        protected async Task Add(object parameter) {
            if (EditorViewModel != null) {
                SelectionHelper.ExtendAutoContentSelection(EditorViewModel);
            }
            // A parameter that is neither null nor a CommandDefinition throws an
            // InvalidCastException at this cast.
            await Add((CommandDefinition) parameter, null);
        }

        public CommandCollection Commands { get; }
        public LiveCellParametersViewModelBase CellParameters { get; }

        public async Task Add(CommandDefinition command, System.Action<GridEditActionGroup> beforeExecute) {
            var action = await _showCommandBrowser.Invoke(command);
            for (var i = 0; i < action.Count; i++) {
                // Each CreateActionCellAction is swapped in place, at the same index, for an
                // AddCellCommandAction that adds its command to this sidebar's Commands.
                if (action[i] is CreateActionCellAction) {
                    action[i] = new AddCellCommandAction(Commands, ((CreateActionCellAction)action[i]).Command);
                }
            }
            // The callback runs before the empty check, so it also sees an empty group and can
            // still add actions to it.
            beforeExecute?.Invoke(action);
            if (action.Count == 0) return;

            if (EditorViewModel != null) {
                SelectionHelper.ExtendAutoContentSelection(EditorViewModel);
            }

            // Without an editor, the group is executed directly rather than being passed to an
            // editing context.
            if (EditorViewModel == null) {
                action.Execute();
            } else {
                // DoAction will result in Commands being updated, which the Sidebar is also 
                // listening to, so we get two updates.
                EditorViewModel.EditingContext.DoAction(action);
            }
        }

        public ICommand AddItem {
            // Created once and cached, and the command parameter is forwarded to the Add overload
            // that extends the selection first.
            get { return _addItem ?? (_addItem = new RelayCommand(async x => await Add(x))); }
        }

        protected override void OnDispose() {
            // Removes the handler that the Items setter attached, so the disposed sidebar no
            // longer reacts to collection changes.
            if (_items!=null) _items.CollectionChanged -= HandleItemsChanged;
            base.OnDispose();
        }
    }
}
