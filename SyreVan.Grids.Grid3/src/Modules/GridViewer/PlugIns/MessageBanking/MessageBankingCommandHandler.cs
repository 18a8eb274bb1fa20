/*
 * Maps four command definitions to plug-in methods, each invoked on the calling thread.
 * Category-cell selection goes through OnAutoContentSelected, which can step back to the parent.
 * The category command and the all-categories command call SelectCategory directly, the latter
 * with the empty root path. Record receives the cancellation token, and the definition supplies
 * the notification symbol and colour.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking.AutoContentCells;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.MessageBanking;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;

public class MessageBankingCommandHandler : PlugInCommandHandlerBase<MessageBankingPlugInDefinition, MessageBankingPlugIn>
{
    public MessageBankingCommandHandler(MessageBankingPlugInDefinition plugInDefinition) : base(plugInDefinition)
    {
        // toggleSelection keeps its default of true, so selecting the category whose indicator is
        // already on moves up one level.
        AddCommandImplementation(
            MessageBankingAutoContentCommandDefinition.Instance, 
            InvokeOn.CallingThread, 
            (plugIn, context, parameters) => 
                plugIn.OnAutoContentSelected(MessageBankingAutoContentCommandDefinition.GetCategory(parameters)));
                
        AddCommandImplementation(
            CategoryCommandDefinition.Instance, 
            InvokeOn.CallingThread, 
            (plugIn, context, parameters) => plugIn.SelectCategory(CategoryCommandDefinition.GetCategory(parameters)));
                
        AddCommandImplementation(
            AllCategoriesCommandDefinition.Instance, 
            InvokeOn.CallingThread, 
            (plugIn, context, parameters) => plugIn.SelectCategory(string.Empty));

        AddCommandImplementation(
            RecordCommandDefinition.Instance, 
            InvokeOn.CallingThread, 
            (plugIn, context, parameters) => plugIn.Record(context.CancellationToken, context.Command.CommandDefinition));
    }
}
