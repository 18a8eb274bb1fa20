/*
 * Edits the change-monitor type stored in an eye gaze command's parameters. A single editor,
 * labelled "Cell action", is bound to that property.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class EyeGazeChangeMonitorCommandParametersViewModel : CommandParametersViewModel
    {
        protected readonly CommandParameterViewModel _toggleActionEditor;

        public ChangeMonitorParameter ChangeMonitorType
        {
            get
            {
                return EyeGazeChangeMonitorCommandDefinition.GetChangeMonitorType(Command.Model.Parameters);
            }

            set
            {
                EyeGazeChangeMonitorCommandDefinition.SetChangeMonitorType(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(ChangeMonitorType));
            }
        }

        public EyeGazeChangeMonitorCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            // The expression binds the editor to ChangeMonitorType, so its edits go straight into
            // the command parameters.
            var actionEditor = new ChangeMonitorTypeCommandParameterEditorViewModel(() => ChangeMonitorType);
            AddItem(actionEditor, StringTranslator.T("Cell action", "Grid Editor"));
        }
    }
}
