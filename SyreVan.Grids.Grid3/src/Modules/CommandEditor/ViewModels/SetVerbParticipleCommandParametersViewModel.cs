/*
 * Edits the participle parameter of a verb command the same way the aspect editor does.
 * SelectedValue goes straight to the command model's parameters and raises a change notice after
 * each write. The constructor fills one combo box from the locale's participle types plus an
 * unknown option and binds it to SelectedValue. Summary turns the stored value back into that
 * list's display name.
 */
using System.Collections.ObjectModel;
using System.Linq;

using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Grammar;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{

	public class SetVerbParticipleCommandParametersViewModel : VerbCommandParametersViewModelBase
	{
		readonly ObservableCollection<ComboBoxStringItemViewModel> _participleValues;

		public string SelectedValue
		{
			get
			{
				return SetVerbParticipleCommandDefinition.GetParticiple(Command.Model.Parameters);
			}
			set
			{
				SetVerbParticipleCommandDefinition.SetParticiple(Command.Model.Parameters, value);

				NotifyOfPropertyChange("SelectedValue");
			}
		}

		[DependsOn("SelectedValue")]
		public override string Summary
		{
			get
			{
				// A stored participle that matches no item falls back to the first item's name.
				// Duplicate values in the configuration make SingleOrDefault throw.
				var item = _participleValues.SingleOrDefault(i => i.Value == SelectedValue)
					?? _participleValues.First();
				return Translation.StringTranslator.T("Set verb participle to {0}", "Verbs", null, null).Fmt(item.Name);
			}
		}

		public SetVerbParticipleCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			// The participle types come from the Verber config itself, not from
			// SuggestConjugations as the other verb editors use. A null list becomes empty before
			// the unknown option is added.
			this._participleValues = (Verber.Config.ParticipleTypes ?? new string[0])
				.Select(x => new ComboBoxStringItemViewModel(x, Translation.StringTranslator.T(x, "Verbs", null, null)))
				.AddUnknownOption()
				.ToObservableCollection();

			this.AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => SelectedValue, this._participleValues));
		}
	}
}
