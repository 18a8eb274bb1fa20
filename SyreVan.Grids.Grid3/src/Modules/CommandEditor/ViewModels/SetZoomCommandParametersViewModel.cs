/*
 * Supplies the summary and the specific-value editor for a zoom command built on the shared
 * set-value options. The base class holds Option and SpecificValue. This class only describes them
 * and supplies a slider bounded by the zoom command's limits.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{

	public class SetZoomCommandParametersViewModel : SetValueOptionsCommandParametersViewModel
	{
		const string _text = "{0}%";

		public SetZoomCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
		}

		[DependsOn("SpecificValue", "Option")]
		public override string Summary
		{
			get
			{
				// Step options need no number: AddOne reads "Zoom in" and DecrementByOne reads
				// "Zoom out". Every other option shows the stored value, so a SpecificValue of 150
				// gives "Zoom to 150%".
				switch (Option)
				{
					case SetValueOptions.AddOne: return Translation.StringTranslator.T(@"Zoom in", @"Web Browser Navigation Commands");
					case SetValueOptions.DecrementByOne: return Translation.StringTranslator.T(@"Zoom out", @"Web Browser Navigation Commands");
					default:
						return Translation.StringTranslator.T(@"Zoom to {0}%", @"Web Browser Navigation Commands").Fmt(SpecificValue);
				}
			}
		}

		protected override CommandParameterEditorViewModelBase CreateSpecificValueParameterEditor(SetValueOptionCommandDefinition cmdDefinition)
		{
			// The slider range comes from the zoom command definition's MinZoom and MaxZoom. The
			// "{0}%" pattern is passed for both format arguments.
			return new NumberSliderCommandParameterEditorViewModel(() => this.SpecificValue, SetZoomCommandDefinition.MinZoom, SetZoomCommandDefinition.MaxZoom, _text, _text, false, "Infinite");
		}
	}
}
