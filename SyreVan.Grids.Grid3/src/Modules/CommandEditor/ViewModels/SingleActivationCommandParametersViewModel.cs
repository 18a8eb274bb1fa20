/*
 * Edits one flag of a single-activation command: whether a deactivated cell is dimmed. A checkbox
 * labelled "Dim cell after activation" is bound to IsDeactivatedCellDimmed. That property reads
 * and writes the flag in the command model's parameters and raises a change notice after each
 * write.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SingleActivationCommandParametersViewModel : CommandParametersViewModel
	{
		public bool IsDeactivatedCellDimmed
		{
			get
			{
				return SingleActivationCommandDefinition
					.GetDeactivatedCellDimmed(Command.Model.Parameters);
			}
			set
			{
				SingleActivationCommandDefinition
					.SetDeactivatedCellDimmed(Command.Model.Parameters, value);

				NotifyOfPropertyChange("IsDeactivatedCellDimmed");
			}
		}

		public SingleActivationCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			this.AddItem(new CheckBoxCommandParameterEditorViewModel(() => IsDeactivatedCellDimmed),
				           Translation.StringTranslator.T("Dim cell after activation", "Grid Editor"));
		}
	}
}
