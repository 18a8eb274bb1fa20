/*
 * Speaks text for insert commands through the speech command handler. Inserted text and auto
 * content are spoken from the command's text parameter. Cell-text insertion speaks the caption of
 * the cell that triggered the command. Every path returns silently when the app runs the print
 * plug-in set, and each passes the plug-in's second-screen setting on to the speech handler.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.NoWorkspace
{
    public class NoWorkspaceCommandHandler : PlugInCommandHandlerBase<NoWorkspacePlugInDefinition, NoWorkspacePlugin>
    {
        public NoWorkspaceCommandHandler(NoWorkspacePlugInDefinition plugInDefinition) : base(plugInDefinition)
        {
            // InsertText and InsertAutoContent share one speaking path. Only cell-text insertion
            // needs the triggering cell.
            AddCommandImplementation(InsertTextCommandDefinition.Instance, InvokeOn.CallingThread, SpeakCommandText);
            AddCommandImplementation(InsertCellTextCommandDefinition.Instance, InvokeOn.CallingThread, SpeakCellCaption);
            AddCommandImplementation(InsertAutoContentCommandDefinition.Instance, InvokeOn.CallingThread, SpeakCommandText);
        }

        private static void SpeakCommandText(NoWorkspacePlugin plugIn, CommandExecutionContext context, ParameterDictionary parameters)
        {
            if (GridApp.PlugInSet == EnabledPlugInSet.Print)
            {
                return;
            }

            SpeechPluginCommandHandler.Speak(GrammarCommandDefinition.GetText(parameters), context.GridViewer, plugIn.CanUseSecondScreen);
        }

        private static void SpeakCellCaption(NoWorkspacePlugin plugIn, CommandExecutionContext context, ParameterDictionary parameters)
        {
            if (GridApp.PlugInSet == EnabledPlugInSet.Print)
            {
                return;
            }

            // A trigger that is null or not a cell view model results in nothing being spoken.
            if (context.CommandTrigger is CellViewModel cell)
            {
                SpeechPluginCommandHandler.Speak(cell.Content.CaptionAndImageContent.Caption, context.GridViewer, plugIn.CanUseSecondScreen);
            }
        }
    }
}
