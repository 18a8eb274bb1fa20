/*
 * Base class for command handlers. Subclasses register one implementation per command definition,
 * and those keys become CommandDefinitions. ExecuteCommand finds the implementation, checks the
 * definition's requirement against the current grid and app state, and either runs it or posts a
 * notification saying why it cannot run. Implementations registered for the UI thread are wrapped
 * to go through the dispatcher. CanExecute and GetCantExecuteReason are static and need no handler
 * instance.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Chat.WorkspaceCells;
using SyreVan.Grids.Storage.PlugIns.ComputerSession.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Email.WorkspaceCells;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Grids.Storage.PlugIns.Sms.WorkspaceCells;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.WorkspaceCells;
using SyreVan.Grids.Storage.PlugIns.WordProcessor.WorkspaceCells;
using SyreVan.Grids.Storage.Services;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Threading;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public abstract class GridCommandHandlerBase : IGridCommandHandler
    {
        /// <summary>
        /// Keyed by definition, so lookups follow CommandDefinition's equality. Values may already
        /// be UI-thread wrappers.
        /// </summary>
        protected readonly Dictionary<CommandDefinition, Func<CommandExecutionContext, CommandExecutionResult>>
            _commandImplementations;

        public IEnumerable<CommandDefinition> CommandDefinitions => _commandImplementations.Keys;

        protected GridCommandHandlerBase()
        {
            _commandImplementations =
                new Dictionary<CommandDefinition, Func<CommandExecutionContext, CommandExecutionResult>>();
        }

        /// <summary>
        /// When false, requirements are not checked. Every registered command then posts the
        /// not-available notice instead of running, unless its DisplayName is empty.
        /// </summary>
        protected virtual bool IsPlugInEnabled => true;

        protected enum InvokeOn
        {
            UIThread,
            CallingThread
        }

        /// <summary>
        /// Adapts an action to the result-returning form, always returning an empty result.
        /// </summary>
        protected virtual void AddCommandImplementation(CommandDefinition commandDefinition, InvokeOn invokeOn,
            Action<CommandExecutionContext> implementation)
        {
            AddCommandImplementation(commandDefinition, invokeOn, context =>
            {
                implementation(context);
                return new CommandExecutionResult(null, null, null);
            });
        }

        protected void AddCommandImplementation(CommandDefinition commandDefinition, InvokeOn invokeOn,
            Func<CommandExecutionContext, CommandExecutionResult> implementation)
        {
            // The dispatcher is resolved on each call, not at registration. The implementation
            // runs at RenderBackground priority and its result is passed back.
            if (invokeOn == InvokeOn.UIThread)
            {
                // Add throws if the definition is already registered.
                _commandImplementations.Add(commandDefinition, context =>
                {
                    var dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
                    return dispatcher.InvokeOnUIThread(() => implementation(context), InvokePriority.RenderBackground);
                });
            }
            else
            {
                _commandImplementations.Add(commandDefinition, implementation);
            }
        }

        /// <summary>
        /// Merges another handler's implementations, and entries already present win. UI-thread
        /// wrappers are copied as they are, so they still marshal.
        /// </summary>
        protected void AddRange(GridCommandHandlerBase other)
        {
            foreach (var kvp in other._commandImplementations)
            {
                if (!_commandImplementations.ContainsKey(kvp.Key))
                {
                    _commandImplementations.Add(kvp.Key, kvp.Value);
                }
            }
        }

        public CommandExecutionResult ExecuteCommand(CommandExecutionContext context)
        {
            // A definition with no registered implementation returns an empty result without any
            // notice.
            if (!_commandImplementations.TryGetValue(context.Command.CommandDefinition, out var result))
            {
                return new CommandExecutionResult(null, null, null);
            }

            // Example: with the plug-in enabled and a requirement of IsComputerControlGrid on a
            // non-Computer-Control grid, this is IsComputerControlGrid. The run below is skipped
            // and that reason is posted.
            CommandRequirement canExecute = IsPlugInEnabled
                ? CanExecute(context.Command, context.GridViewer?.Grid)
                : CommandRequirement.None;

            if (canExecute == CommandRequirement.None && IsPlugInEnabled)
            {
                return result(context);
            }

            // Reaching here with None means the plug-in is disabled. Commands without a display
            // name then fail silently.
            if (canExecute == CommandRequirement.None && string.IsNullOrEmpty(context.Command.CommandDefinition.DisplayName))
            {
                // Do not explain why no-DisplayName commands cannot execute.
                return new CommandExecutionResult(null, null, null);
            }

            // Covers a failed requirement, or a disabled plug-in with a named command, which gets
            // the generic not-available text.
            string message = GetCantExecuteReason(canExecute, context.Command.CommandDefinition.DisplayName);

            PlugIns.Framework.Services.Notification.Enqueue(
                    message,
                    new LibrarySymbol("[GRID3X]information.wmf"),
                    CommandCategories.ComputerControl.DefaultColour);
            return new CommandExecutionResult(null, null, null);
        }

        public static string GetCantExecuteReason(CommandRequirement commandRequirement,
            string commandDisplayName)
        {
            switch (commandRequirement)
            {
                // None and unknown values share the generic not-available warning, while
                // GridExists and MultipleGrids share the missing-grid text.
                default:
                case CommandRequirement.None:
                    return string.Format(NotAvailableCommandParametersViewModel.NotAvailableCommandWarning,
                        commandDisplayName);
                case CommandRequirement.GridExists:
                case CommandRequirement.MultipleGrids:
                    return StringTranslator.T("Selected grid does not exist.", "Command Requirement", null, null);
                case CommandRequirement.GridSetExists:
                    return StringTranslator.T("Selected grid set does not exist.", "Command Requirement", null, null);
                case CommandRequirement.UserExists:
                    return StringTranslator.T("User profile does not exist.", "Command Requirement", null, null);
                case CommandRequirement.IsWritingAreaGrid:
                    return string.Format(StringTranslator.T("{0} requires a writing area cell.", "Command Requirement", null, null),
                        commandDisplayName);
                case CommandRequirement.IsComputerControlGrid:
                    return string.Format(StringTranslator.T("{0} requires a Computer Control grid.", "Command Requirement", null, null),
                        commandDisplayName);
                case CommandRequirement.NotInComputerControl:
                    return string.Format(StringTranslator.T("{0} cannot be used in Computer Control.", "Command Requirement", null, null),
                        commandDisplayName);
                case CommandRequirement.IsComputerControlOrWebBrowser:
                    return string.Format(
                        StringTranslator.T("{0} requires a Computer Control grid or a Web Browser cell.", "Command Requirement", null, null),
                        commandDisplayName);
                case CommandRequirement.NotInTabletMode:
                    return string.Format(StringTranslator.T("{0} is not supported in tablet mode.", "Command Requirement", null, null),
                        commandDisplayName);
                case CommandRequirement.IsSleepScreenSupported:
                    return string.Format(StringTranslator.T("{0} is not available on this device.", "Command Requirement", null, null), commandDisplayName);
            }
        }

        /// <summary>
        /// Returns None when the requirement holds or needs no check. Otherwise it returns the
        /// failed requirement, usually the definition's own.
        /// </summary>
        public static CommandRequirement CanExecute(Command command, GridViewModel grid)
        {
            switch (command.CommandDefinition.Requirement)
            {
                case CommandRequirement.IsWritingAreaGrid:
                    // A null grid fails. Otherwise the workspace type must be chat, email, SMS or
                    // word processor.
                    if (grid == null || !_writingWorkspaceTypes.Contains(grid.WorkspaceType))
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.IsComputerControlOrWebBrowser:
                    // Passes for a Computer Control grid, or for a grid whose workspace type is
                    // the browser cell subtype.
                    if (grid == null
                        || (!grid.IsComputerControl && grid.WorkspaceType != BrowserWorkspaceInfo.Instance.CellSubType))
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.IsComputerControlGrid:
                    if (grid == null || !grid.IsComputerControl)
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.NotInComputerControl:
                    if (grid == null || grid.IsComputerControl)
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.GridExists:
                    // Checks the grid set's keyboard grid, not a command parameter. A null grid
                    // gives a null name and fails.
                    string keyboardGridName = grid?.GridSet.KeyboardGridName;
                    if (grid == null || string.IsNullOrEmpty(keyboardGridName) ||
                        grid.GridSet.Grids.GetGrid(keyboardGridName, AccessMode.Read) == null)
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.MultipleGrids:
                    // The grid name comes from the command's parameters and must resolve in the
                    // current grid set.
                    if (grid == null ||
                        grid.GridSet.Grids.GetGrid(JumpToGridCommandDefinition.GetGridName(command.Parameters),
                            AccessMode.Read) == null)
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.GridSetExists:
                    // This case and UserExists do not use the grid, so they can pass with a null
                    // grid.
                    if (GridApp.UserGridSets
                            .GetGridSet(ChangeGridSetCommandDefinition.GetGridSetName(command.Parameters)) ==
                        null)
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.UserExists:
                    var targetUserPath =
                        ChangeUserCommandDefinition.GetUserFolderPath(command.Parameters);
                    // Needs an exact Equals match against some user's FolderPath.
                    if (!GridApp.Users.Any(u => u.FolderPath.Equals(targetUserPath)))
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.NotInTabletMode:
                    if (grid == null || !grid.IsComputerControl)
                    {
                        // Reports IsComputerControlGrid instead of its own requirement, so the
                        // message asks for a Computer Control grid.
                        return CommandRequirement.IsComputerControlGrid;
                    }

                    // A new service instance is created for every check.
                    if (ServiceProvider.CreateService<IHardwareAvailabilityService>().InTabletMode)
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;

                case CommandRequirement.IsSleepScreenSupported:
                    // Depends only on the device, not on the grid.
                    if (!ServiceContainer.GlobalInstance.GetService<ISleepStateService>().IsSleepScreenSupported)
                    {
                        return command.CommandDefinition.Requirement;
                    }

                    break;
            }

            return CommandRequirement.None;
        }

        private static readonly string[] _writingWorkspaceTypes =
        {
            ChatWorkspaceInfo.Instance.CellSubType,
            EmailWorkspaceInfo.Instance.CellSubType,
            SmsWorkspaceInfo.Instance.CellSubType,
            WordProcessorWorkspaceInfo.Instance.CellSubType
        };
    }
}
