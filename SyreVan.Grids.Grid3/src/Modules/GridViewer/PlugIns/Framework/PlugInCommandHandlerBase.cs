/*
 * Generic base for plug-in command handlers, tied to a definition type TD and a plug-in type TP.
 * The constructor registers a page command for every auto content cell type in the definition;
 * that command pages the matching auto content in the viewer's grid. The AddCommandImplementation
 * overloads wrap implementations that expect a plug-in: at run time each wrapper gets the TP
 * instance from the viewer's plug-in manager and passes it on together with the context and the
 * command's parameters. When the context has no grid viewer, the wrappers log a warning and skip
 * the implementation.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework
{
    public abstract class PlugInCommandHandlerBase<TD, TP> : GridCommandHandlerBase
        where TD : IPlugInDefinition
        where TP : IPlugIn
    {
        protected readonly TD _plugInDefinition;
        /// <summary>
        /// Enabled state comes straight from the definition's IsPlugInAvailable.
        /// </summary>
        protected override bool IsPlugInEnabled
        {
            get {
                TD val = _plugInDefinition;
                return val.IsPlugInAvailable;
            }
        }

        protected PlugInCommandHandlerBase(TD plugInDefinition)
        {
            _plugInDefinition = plugInDefinition;
            foreach (AutoContentCell autoContent in plugInDefinition.AutoContentCellTypes)
            {
                // Each pass of the loop has its own autoContent variable, so each command pages
                // its own cell type. The page direction is read from the command's parameters when
                // the command runs, not when it is registered.
                AddCommandImplementation(autoContent.Info.PageCommandDefinition, InvokeOn.CallingThread, delegate(CommandExecutionContext context)
                {
                    AutoContentCommandHandler.Execute(context.Command, context.GridViewer.Grid, autoContent.Info.CellSubType, delegate(AutoContentPaginator a)
                    {
                        a.GoToPage(AutoContentPageCommandDefinition.GetPageDirection(context.Command.Parameters));
                    });
                });
            }
        }

        protected TP GetPlugIn(CommandExecutionContext context)
        {
            return context.GridViewer.PlugInManager.GetPlugIn<TP>();
        }

        protected TP GetPlugIn(GridViewer gridViewer)
        {
            return gridViewer.PlugInManager.GetPlugIn<TP>();
        }

        protected void AddCommandImplementation(CommandDefinition commandDefinition, System.Action<TP, CommandExecutionContext, ParameterDictionary> implementation)
        {
            // Uses the calling thread when no InvokeOn is given.
            AddCommandImplementation(commandDefinition, InvokeOn.CallingThread, implementation);
        }

        protected void AddCommandImplementation(CommandDefinition commandDefinition, InvokeOn invokeOn, System.Action<TP, CommandExecutionContext, ParameterDictionary> implementation)
        {
            AddCommandImplementation(commandDefinition, invokeOn, delegate(CommandExecutionContext context)
            {
                // A null GridViewer leaves no plug-in manager to look up, so only a warning is
                // logged and the implementation never runs.
                if (context.GridViewer == null)
                {
                    // If Command is null, the null-conditional makes the name null and the message
                    // is built without a command name.
                    Logger.Instance.Warn("Warning: " + context.Command?.CommandDefinition.DisplayName + " command cannot be used in Grid Explorer");
                }
                else
                {
                    implementation(GetPlugIn(context), context, context.Command.Parameters);
                }
            });
        }
        protected void AddCommandImplementation(CommandDefinition commandDefinition, InvokeOn invokeOn, System.Func<TP, CommandExecutionContext, ParameterDictionary, CommandExecutionResult> implementation)
        {
            AddCommandImplementation(commandDefinition, invokeOn, delegate(CommandExecutionContext context)
            {
                if (context.GridViewer == null)
                {
                    Logger.Instance.Warn("Warning: " + context.Command?.CommandDefinition.DisplayName + " command cannot be used in Grid Explorer");
                    // The result-returning form gives back null when it cannot run.
                    return null;
                }
                return implementation(GetPlugIn(context), context, context.Command.Parameters);
            });
        }
    }
}
