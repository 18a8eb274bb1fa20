/*
 * Edits the aspect parameter of a verb command. SelectedValue reads and writes the aspect string
 * directly in the command model's parameters, so nothing is cached here. After each write it
 * raises a change notice for SelectedValue, and Summary is declared as depending on that property.
 * The constructor builds combo box items from the locale's suggested aspects plus an unknown
 * option, then registers one combo box editor bound to SelectedValue.
 */
using System.Collections.ObjectModel;
using System.Linq;

using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Grammar;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{

	public class SetVerbAspectCommandParametersViewModel : VerbCommandParametersViewModelBase
	{
		readonly ObservableCollection<ComboBoxStringItemViewModel> _aspectItemViewModels;

		public string SelectedValue
		{
			get
			{
				return SetVerbAspectCommandDefinition.GetAspect(Command.Model.Parameters);
			}
			set
			{
				SetVerbAspectCommandDefinition.SetAspect(Command.Model.Parameters, value);

				NotifyOfPropertyChange("SelectedValue");
			}
		}

		[DependsOn("SelectedValue")]
		public override string Summary
		{
			get
			{
				// If no item matches the stored aspect, the summary names the first item.
				// SingleOrDefault throws if two items share the same Value.
				var item = _aspectItemViewModels.SingleOrDefault(i => i.Value == SelectedValue)
					?? _aspectItemViewModels.First();
				return Translation.StringTranslator.T("Set verb aspect to {0}", "Verbs", null, null).Fmt(item.Name);
			}
		}

		public SetVerbAspectCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			// A null Aspects list becomes an empty array, so the combo box holds only what
			// AddUnknownOption adds. Each item keeps the raw string as its Value and shows its
			// translation in the "Verbs" context.
			this._aspectItemViewModels = (Verber.Config.SuggestConjugations.Aspects ?? new string[0])
				.Select(x => new ComboBoxStringItemViewModel(x, Translation.StringTranslator.T(x, "Verbs", null, null)))
				.AddUnknownOption()
				.ToObservableCollection();

			this.AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => SelectedValue, this._aspectItemViewModels));
		}
	}
}
