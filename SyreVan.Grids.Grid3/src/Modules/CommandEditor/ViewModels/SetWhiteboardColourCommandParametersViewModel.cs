/*
 * Lets the user choose the whiteboard pen colour for a command. One colour editor is bound to
 * SelectedValue, which reads and writes the colour in the command model's parameters.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SetWhiteboardColourCommandParametersViewModel : CommandParametersViewModel
	{
		public SetWhiteboardColourCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			this.AddItem(new WhiteboardPenColourCommandParameterEditorViewModel(() => SelectedValue));
		}

		/// <summary>
		/// No Summary override exists here, so whatever the base class provides is used. Each write
		/// raises a change notice so the bound editor refreshes.
		/// </summary>
		public WhiteboardPenColour SelectedValue
		{
			get
			{
				return WhiteboardPenColourCommandDefinition.GetPenColour(Command.Model.Parameters);
			}
			set
			{
				WhiteboardPenColourCommandDefinition.SetPenColour(Command.Model.Parameters, value);

				NotifyOfPropertyChange("SelectedValue");
			}
		}
	}
}
