/*
 * JavaScript parameter view model for the Execute command type. It stores CommandId in the
 * command's parameters and raises a change notification on each set.
 */
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class ExecuteJavaScriptCommandParametersViewModel : JavaScriptCommandParametersViewModel
    {
        public override string CommandId
        {
            get
            {
                return JavaScriptCommandDefinition.GetCommandId(Command.Model.Parameters);
            }
            set
            {
                JavaScriptCommandDefinition.SetCommandId(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(CommandId));
            }
        }

        public override CommandType CommandType => CommandType.Execute;

        public ExecuteJavaScriptCommandParametersViewModel(CommandViewModel command) : base(command)
        {
        }
    }
}
