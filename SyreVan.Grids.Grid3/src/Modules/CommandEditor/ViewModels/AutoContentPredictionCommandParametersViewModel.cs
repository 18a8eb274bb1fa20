/*
 * Editor for the auto content prediction command. Its prediction source is not a command parameter
 * but a property of the grid being edited, so changing it here changes the whole grid. A change
 * handler shows an Edit Word List button only for the sources that use words: user words, every
 * word and the word list. The button opens the word list editor for that grid.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.Grid3.Grids;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class AutoContentPredictionCommandParametersViewModel : CommandParametersViewModel
    {
        /// <summary>
        /// Kept so the button can be added and removed as the prediction source changes.
        /// </summary>
        private readonly CommandParameterViewModel _editWordListParameterViewModel;

        public GridPredictionSource PredictionSource
        {
            get { return Command.EditingContext.GridEditor.Grid.Model.Grid.PredictionSource; }
            set
            {
                Command.EditingContext.GridEditor.Grid.Model.Grid.PredictionSource = value;
                NotifyOfPropertyChange(nameof(PredictionSource));
            }
        }

        public AutoContentPredictionCommandParametersViewModel(CommandViewModel command) : base(command)
        {
            AddItem(new GridPredictionSourceCommandParameterEditorViewModel(() => PredictionSource), T("Predict from", "Prediction"));
            // AddItem returns the added item view model, which is kept for later removal.
            _editWordListParameterViewModel = AddItem(new ButtonCommandParameterEditorViewModel(Edit, T("Edit Word List", "Prediction"), ButtonCommandParameterEditorViewModel.ButtonIcons.Edit), 1);
            this.AddRemotelyUndoablePropertyChangedEventHandler<GridPredictionSource>(() => PredictionSource, OnPredictionSourceChanged);
        }

        private void OnPredictionSourceChanged(object sender, GridPredictionSource e)
        {
            if (PredictionSource == GridPredictionSource.UserWords || PredictionSource == GridPredictionSource.EveryWord || PredictionSource == GridPredictionSource.WordList)
            {
                // The Contains checks stop the button from being added twice or removed when it is
                // absent.
                if(!Items.Contains(_editWordListParameterViewModel))
                {
                    Items.Add(_editWordListParameterViewModel);
                }
            }
            else
            {
                if (Items.Contains(_editWordListParameterViewModel))
                {
                    Items.Remove(_editWordListParameterViewModel);
                }
            }
        }

        /// <summary>
        /// async void so it can serve as a button action; Summary is notified only after the word
        /// list window task completes.
        /// </summary>
        private async void Edit()
        {
            var gridEditor = Command.EditingContext.GridEditor;
            await Windows.WordList.ViewModels.WordListEditorTabViewModelBase.ShowBrowserWindowViewModel(gridEditor.Grid.Model.Grid.WordList, gridEditor.Parent, gridEditor.EditingContext);
            NotifyOfPropertyChange(nameof(Summary));
        }
    }
}
