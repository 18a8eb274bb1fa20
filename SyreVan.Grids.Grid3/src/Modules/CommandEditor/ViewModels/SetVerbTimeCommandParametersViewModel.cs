/*
 * Edits the tense parameter of a verb command. SelectedValue reads and writes the time value in
 * the command model's parameters and raises a change notice after each write. The constructor
 * builds one combo box from the locale's suggested times plus an unknown option. Summary maps the
 * stored value back to its translated display name.
 */
using System.Collections.ObjectModel;
using System.Linq;

using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Grammar;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{

	public class SetVerbTimeCommandParametersViewModel : VerbCommandParametersViewModelBase
	{
		readonly ObservableCollection<ComboBoxStringItemViewModel> _timeValues;

		public string SelectedValue
		{
			get
			{
				return SetVerbTimeCommandDefinition.GetTime(Command.Model.Parameters);
			}
			set
			{
				SetVerbTimeCommandDefinition.SetTime(Command.Model.Parameters, value);

				NotifyOfPropertyChange("SelectedValue");
			}
		}

		[DependsOn("SelectedValue")]
		public override string Summary
		{
			get
			{
				// Summary labels this value as the verb tense. An unmatched stored value shows the
				// first item's name, and duplicate values make SingleOrDefault throw.
				var item = _timeValues.SingleOrDefault(i => i.Value == SelectedValue)
					?? _timeValues.First();
				return Translation.StringTranslator.T("Set verb tense to {0}", "Verbs", null, null).Fmt(item.Name);
			}
		}

		public SetVerbTimeCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			// A null Times list becomes an empty array, so the combo box still gets the unknown
			// option.
			this._timeValues = (Verber.Config.SuggestConjugations.Times ?? new string[0])
				.Select(x => new ComboBoxStringItemViewModel(x, Translation.StringTranslator.T(x, "Verbs", null, null)))
				.AddUnknownOption()
				.ToObservableCollection();

			this.AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => SelectedValue, this._timeValues));
		}
	}
}
