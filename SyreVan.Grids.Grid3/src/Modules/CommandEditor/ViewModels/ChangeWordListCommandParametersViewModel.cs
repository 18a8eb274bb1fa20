/*
 * Edits the word-list parameter of a change-word-list command. The list is kept in the command
 * model's parameters and the summary shows its item count. An Edit button opens the word list
 * browser, but only when the editing context has a grid editor.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class ChangeWordListCommandParametersViewModel : GenericIndicatorCommandParametersViewModel
	{
		#region Fields

		private readonly GridEditorViewModelBase _gridEditorViewModel;

		#endregion

		#region Properties

		public WordList WordList
		{
			get => ChangeWordListCommandDefinition.GetWordList(Command.Model.Parameters);
			set
			{
				ChangeWordListCommandDefinition.SetWordList(Command.Model.Parameters, value);
				NotifyOfPropertyChange(nameof(WordList));
			}
		}

		public override string Summary => string.Format(StringTranslator.T("{0} items", "Grid Editor"), WordList.Items.Count());

		#endregion

		#region Constructors

		public ChangeWordListCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			_gridEditorViewModel = Command.EditingContext.GridEditor;

			// Without a grid editor there is no parent or editing context to open the browser
			// with, so no Edit button is added.
			if (_gridEditorViewModel != null)
			{
				AddItem(new ButtonCommandParameterEditorViewModel(Edit, StringTranslator.T("Edit", "Prediction"), ButtonCommandParameterEditorViewModel.ButtonIcons.Edit), -1);
			}
		}


		private async void Edit()
		{
			await WordListEditorTabViewModelBase.ShowBrowserWindowViewModel(WordList, _gridEditorViewModel.Parent, _gridEditorViewModel.EditingContext);
			// Summary is raised again once the awaited browser call finishes, because the list's
			// items can change without the WordList setter running.
			NotifyOfPropertyChange(nameof(Summary));
		}

		#endregion
	}
}
