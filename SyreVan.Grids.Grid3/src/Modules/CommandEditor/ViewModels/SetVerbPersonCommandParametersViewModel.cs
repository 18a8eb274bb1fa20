/*
 * Edits the subject of a verb command as up to three separate values: person, number and gender.
 * Each value has its own combo box list, built only when the locale's suggested conjugations
 * supply entries for it. When a list has no entries, its field stays null and no editor is added.
 * Each Selected property reads and writes its own entry in the command model's parameters. Summary
 * combines the three values through one of two translated templates.
 */
using System.Collections.ObjectModel;
using System.Linq;

using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Grammar;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	/// <summary>
	/// The editors are added in the order person, gender, number, whatever order the fields are
	/// declared in.
	/// </summary>
	public class SetVerbPersonCommandParametersViewModel : VerbCommandParametersViewModelBase
	{
		readonly ObservableCollection<ComboBoxStringItemViewModel> _personValues;
		readonly ObservableCollection<ComboBoxStringItemViewModel> _numberValues;
		readonly ObservableCollection<ComboBoxStringItemViewModel> _genderValues;

		public string SelectedPerson
		{
			get
			{
				if (_personValues == null)
					return string.Empty;
				// When the stored person matches no item, the value of the last item is returned
				// instead. The stored parameter is not changed, so the editor and the summary show
				// that item until a new value is written.
				return (_personValues.SingleOrDefault(i => i.Value == SetVerbPersonCommandDefinition.GetPerson(Command.Model.Parameters)) ?? _personValues.Last()).Value;
			}
			set
			{
				SetVerbPersonCommandDefinition.SetPerson(Command.Model.Parameters, value);

				NotifyOfPropertyChange("SelectedPerson");
			}
		}

		public string SelectedNumber
		{
			get
			{
				if (_numberValues == null)
					return string.Empty;
				// This works like SelectedPerson. With no configured numbers, it returns an empty
				// string, so the summary shows a blank in that slot.
				return (_numberValues.SingleOrDefault(i => i.Value == SetVerbPersonCommandDefinition.GetNumber(Command.Model.Parameters)) ?? _numberValues.Last()).Value;
			}
			set
			{
				SetVerbPersonCommandDefinition.SetNumber(Command.Model.Parameters, value);

				NotifyOfPropertyChange("SelectedNumber");
			}
		}

		public string SelectedGender
		{
			get
			{
				// When the stored gender matches no item, the last item's value is shown.
				return (_genderValues.SingleOrDefault(i => i.Value == SetVerbPersonCommandDefinition.GetGender(Command.Model.Parameters)) ?? _genderValues.Last()).Value;
			}
			set
			{
				SetVerbPersonCommandDefinition.SetGender(Command.Model.Parameters, value);

				NotifyOfPropertyChange("SelectedGender");
			}
		}

		[DependsOn("SelectedPerson", "SelectedNumber", "SelectedGender")]
		public override string Summary
		{
			get
			{
				// The template depends on whether a gender list was built. Without genders, the
				// summary has two slots: person and number. With genders, it has three: person,
				// gender and number, in that order. For example, "first" and "singular" fill "Set
				// verb subject to {0} person {1}".
				return _genderValues == null
					? Translation.StringTranslator.T("Set verb subject to {0} person {1}", "Verbs", null, null).Fmt(SelectedPerson, SelectedNumber)
					: Translation.StringTranslator.T("Set verb subject to {0} person {1} {2}", "Verbs", null, null).Fmt(SelectedPerson, SelectedGender, SelectedNumber);
			}
		}

		public SetVerbPersonCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			// Any() runs on the null-coalesced list, so the plain Persons reference used inside
			// the block is known to be non-null.
			if ((Verber.Config.SuggestConjugations.Persons ?? new string[0]).Any())
			{
				this._personValues = Verber.Config.SuggestConjugations.Persons
					.Select(x => new ComboBoxStringItemViewModel(x, Translation.StringTranslator.T(x, "Verbs", null, null)))
					.AddUnknownOption()
					.ToObservableCollection();
				this.AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => SelectedPerson, _personValues),
					Translation.StringTranslator.T("Person", "Verbs", null, null));
			}

			if ((Verber.Config.SuggestConjugations.Genders ?? new string[0]).Any())
			{
				this._genderValues = Verber.Config.SuggestConjugations.Genders
					.Select(x => new ComboBoxStringItemViewModel(x, Translation.StringTranslator.T(x, "Verbs", null, null)))
					.AddUnknownOption()
					.ToObservableCollection();
				this.AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => SelectedGender, _genderValues),
					Translation.StringTranslator.T("Gender", "Verbs", null, null));
			}

			if ((Verber.Config.SuggestConjugations.Numbers ?? new string[0]).Any())
			{
				this._numberValues = Verber.Config.SuggestConjugations.Numbers
					.Select(x => new ComboBoxStringItemViewModel(x, Translation.StringTranslator.T(x, "Verbs", null, null)))
					.AddUnknownOption()
					.ToObservableCollection();
				this.AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => SelectedNumber, _numberValues),
					Translation.StringTranslator.T("Number", "Verbs", null, null));
			}
		}
	}
}
