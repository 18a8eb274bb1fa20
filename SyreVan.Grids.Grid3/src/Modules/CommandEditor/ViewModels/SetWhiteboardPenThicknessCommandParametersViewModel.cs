/*
 * Lets the user choose the whiteboard pen thickness for a command. One thickness editor is bound
 * to SelectedValue, which reads and writes the thickness in the command model's parameters and
 * raises a change notice after each write.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	using WhiteboardPenThickness = SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions.WhiteboardPenThickness;
	/// <summary>
	/// The alias inside the namespace takes precedence over types imported by the using directives,
	/// so WhiteboardPenThickness here always means the CommandDefinitions type.
	/// </summary>
	public class SetWhiteboardPenThicknessCommandParametersViewModel : CommandParametersViewModel
	{
		public SetWhiteboardPenThicknessCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			this.AddItem(new WhiteboardPenThicknessCommandParameterEditorViewModel(() => SelectedValue));
		}

		public WhiteboardPenThickness SelectedValue
		{
			get
			{
				return WhiteboardPenThicknessCommandDefinition.GetPenThickness(Command.Model.Parameters);
			}
			set
			{
				WhiteboardPenThicknessCommandDefinition.SetPenThickness(Command.Model.Parameters, value);

				NotifyOfPropertyChange("SelectedValue");
			}
		}
	}
}
