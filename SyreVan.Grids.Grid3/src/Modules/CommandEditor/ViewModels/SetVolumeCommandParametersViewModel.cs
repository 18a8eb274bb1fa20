/*
 * Edits the volume of a speech command as an integer stored in the command's parameters. One
 * percentage slider is bound to Volume, and each write raises a change notice for the summary.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Speech;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{

	public class SetVolumeCommandParametersViewModel : CommandParametersViewModel
	{
		public int Volume
		{
			get
			{
				return SetVolumeCommandDefinitionBase.GetVolume(Command.Model.Parameters);
			}
			set
			{
				SetVolumeCommandDefinitionBase.SetVolume(Command.Model.Parameters, value);

				NotifyOfPropertyChange("Volume");
			}
		}

		[DependsOn("Volume")]
		public override string Summary
		{
			get
			{
				// The summary text is not passed through the translator, unlike the other editors.
				// A volume of 40 gives "Set volume to 40".
				return "Set volume to {0}".Fmt(Volume.ToString());
			}
		}

		public SetVolumeCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			this.AddItem(new PercentageSliderCommandParameterEditorViewModel(() => Volume));
		}
	}
}
