/*
 * Wraps one Command model for a sidebar list. It works out which definition view model describes
 * the command, builds the command's parameter editors through CommandParametersFactory, reports a
 * requirement warning against the grid being edited, and removes the command through an edit
 * action. EditingContext is the shared state: it supplies the grid editor, the command list, the
 * locale and the parent closable. The constructor must set EditingContext and Model before
 * anything reads CommandDefinition, because that getter uses both.
 */
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;
using System.Linq;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class CommandViewModel : CollectionSidebarItemViewModelBase, ISynchronisingViewModel<Command>
    {
        /// <summary>
        /// True when the command's definition is not registered as a plug-in command, or when the
        /// registered plug-in reports that it is available. Definitions with no plug-in entry
        /// therefore count as available.
        /// </summary>
        public bool IsAvailable => !CommandDefinitionProvider.Instance.CommandPlugInDefinitions.ContainsKey(Model.CommandDefinition)
            || CommandDefinitionProvider.Instance.CommandPlugInDefinitions[Model.CommandDefinition].IsPlugInAvailable;

        public ClosableViewModelBase Parent
        {
            get
            {
                return EditingContext.ParentClosable;
            }
        }

        public CommandEditingContext EditingContext { get; }

        public Command Model { get; }

        public CommandParametersViewModel Parameters { get; }

        /// <summary>
        /// Returns null when no grid editor is present or when CanExecute returns a value the
        /// switch does not list. Otherwise it returns the translated message for the unmet
        /// requirement. GridDoesNotExist and LocalGridDoesNotExist share one message.
        /// </summary>
        public string ComputerControlWarning
        {
            get
            {
                var result = default(string);

                if (EditingContext.GridEditor != null)
                {
                    switch (GridCommandHandlerBase.CanExecute(Model, EditingContext.GridEditor.Grid))
                    {
                        case CommandRequirement.GridDoesNotExist:
                        case CommandRequirement.LocalGridDoesNotExist:
                            result = StringTranslator.T("Selected grid does not exist.", "Command Requirement");
                            break;

                        case CommandRequirement.GridSetDoesNotExist:
                            result = StringTranslator.T("Selected grid set does not exist.", "Command Requirement");
                            break;

                        case CommandRequirement.PreExistingUserProfileDoesNotExist:
                            result = StringTranslator.T("Requires a pre-existing user profile.", "Command Requirement");
                            break;

                        case CommandRequirement.NotWritingAreaCell:
                            result = StringTranslator.T("Requires a writing area cell.", "Command Requirement");
                            break;

                        case CommandRequirement.IsNotComputerControl:
                            result = StringTranslator.T("Requires a Computer Control grid.", "Command Requirement");
                            break;

                        case CommandRequirement.IsComputerControl:
                            result = StringTranslator.T("Requires a grid that is not Computer Control.", "Command Requirement");
                            break;

                        case CommandRequirement.IsNotComputerControlAndIsNotWebBrowser:
                            result = StringTranslator.T("Requires a Computer Control grid or a Web Browser cell.", "Command Requirement");
                            break;

                        case CommandRequirement.NotAvailableInTabletMode:
                            result = StringTranslator.T("Not supported in tablet mode.", "Command Requirement");
                            break;

                        case CommandRequirement.NotAvailableOnUnsupportedDevice:
                            result = StringTranslator.T("Sleep Screen is not available on this device.", "Command Requirement");
                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The auto-content activation command gets no remove button.
        /// </summary>
        public bool IsRemoveButtonVisible
        {
            get
            {
                return Model.CommandDefinition != ActivateAutoContentCommandDefinition.Instance;
            }
        }

        private DelegateCommand _removeItem;

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public DelegateCommand RemoveItem => _removeItem ?? (_removeItem = new DelegateCommand(Remove));

        private void Remove()
        {
            var editor = EditingContext.GridEditor;

            // Runs only when a grid editor is present, and before the removal action is built.
            editor?.ExtendAutoContentSelection();

            var action = new SyreVan.Grids.Grid3.Modules.GridEditor.EditActions.RemoveCellCommandAction(EditingContext.Commands, Model);

            // Without an editor, the action runs directly with a null argument instead of going
            // through the editor's DoAction.
            if (editor == null)
            {
                action.Execute(null);
            }
            else
            {
                editor.EditingContext.DoAction(action);
            }

            // After removal, each selected cell's editing overlay is refreshed so it reflects the
            // changed command list.
            if (editor != null)
            {
                foreach (var cell in editor.SelectedCells)
                {
                    cell.Content.RefreshEditingOverlay();
                }
            }
        }

        private ICommandSidebarDefinitionViewModel _commandDefinition;

        /// <summary>
        /// Built once on first read and then cached. For the auto-content activation command, it
        /// reads the auto-content type from the parameters and looks for cell info with that
        /// subtype across every plug-in. SingleOrDefault throws if two plug-ins expose that
        /// subtype. If none matches, it falls back to the plain definition view model.
        /// </summary>
        public ICommandSidebarDefinitionViewModel CommandDefinition
        {
            get
            {
                if (_commandDefinition == null)
                {
                    if (Model.CommandDefinition != ActivateAutoContentCommandDefinition.Instance)
                    {
                        _commandDefinition = new CommandDefinitionViewModel(Model.CommandDefinition, EditingContext.Locale.Name);
                    }
                    else
                    {
                        var type = AutoContentPageCommandDefinitionBase.GetAutoContentType(Model.Parameters);
                        var cell = GridApp.PlugInDefinitions.SelectMany(p => p.AutoContentCellTypes).Select(x => x.Info).SingleOrDefault(x => x.CellSubType == type);

                        if (cell != null)
                        {
                            _commandDefinition = new ActivateAutoContentCommandDefinitionViewModel(cell);
                        }
                        else
                        {
                            _commandDefinition = new CommandDefinitionViewModel(Model.CommandDefinition, EditingContext.Locale.Name);
                        }
                    }
                }

                return _commandDefinition;
            }
        }

        public CommandViewModel(CommandEditingContext context, Command command)
        {
            EditingContext = context;
            Model = command;

            // Reading CommandDefinition here triggers its lazy build. The grid subscription is
            // made only when the definition declares a requirement and a grid exists. After that,
            // every change to grid.IsComputerControl re-raises ComputerControlWarning.
            if (CommandDefinition.Requirement != CommandRequirement.None)
            {
                var grid = EditingContext.GridEditor?.Grid;

                if (grid != null)
                {
                    this.AddPropertyChangedEventHandler(() => grid.IsComputerControl, OnComputerControlWarningChanged);
                }
            }

            // Created last, after Model is set, because the factory receives this view model.
            // AddDisposable ties the parameters' lifetime to this object.
            Parameters = AddDisposable(CommandParametersFactory.CreateViewModel(Model.CommandDefinition, this));
        }

        /// <summary>
        /// The sender and new value are ignored. Only the warning property is re-notified, so the
        /// UI re-reads it.
        /// </summary>
        public void OnComputerControlWarningChanged(object sender, bool e)
        {
            NotifyOfPropertyChange(nameof(ComputerControlWarning));
        }
    }
}
