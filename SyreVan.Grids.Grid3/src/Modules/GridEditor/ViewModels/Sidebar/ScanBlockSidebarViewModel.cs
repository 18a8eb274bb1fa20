/*
 * Scan block sidebar for a set of cells. It builds eight items, one for each block 1 to 8. Each
 * item's selection state comes from how many cells already use that block, and each audio
 * description is taken from the grid model, with one created and added when absent. Selecting an
 * item calls SetScanBlock. SetScanBlock records every cell's current block and sends the editing
 * context an undoable action that sets all cells to the chosen block; undo restores the recorded
 * blocks. SelectedItem is the one fully selected item, and the audio commands act on it and do
 * nothing when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Modal;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.RT;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar
{
    public class ScanBlockSidebarViewModel : SidebarViewModel
    {
        private readonly EditableGridViewModel _editableGridViewModel;
        /// <summary>
        /// A copy made at construction, so later changes to the passed sequence are not seen.
        /// </summary>
        private readonly List<CellViewModelBase> _cells;
        private readonly GridEditorViewModelBase _gridEditor;
        private ICommand _finishedEditingAudioDescriptionCommand;
        private ICommand _editingAudioDescriptionCommand;
        private ICommand _previewAudioDescriptionCommand;

        /// <summary>
        /// Gets the grid to edit.
        /// </summary>
        public EditableGridViewModel Grid => _editableGridViewModel;

        /// <summary>
        /// Gets the cells to change.
        /// </summary>
        public IReadOnlyList<CellViewModelBase> Cells => _cells;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanBlockSidebarViewModel"/> class.
        /// </summary>
        public ScanBlockSidebarViewModel(EditableGridViewModel editableGridViewModel, IEnumerable<CellViewModelBase> cells, GridEditorViewModelBase gridEditor)
        {
            _editableGridViewModel = editableGridViewModel;
            _cells = cells.ToList();
            _gridEditor = gridEditor;

            // Example: for three cells with blocks 2, 2 and 5, items 2 and 5 get null and the rest
            // false. If all three have block 2, item 2 gets true. With no cells every item is
            // false. SingleOrDefault throws if the model holds two descriptions for one block.
            Items =
                Enumerable.Range(1, 8).Select(
                    x =>
                        AddDisposable(
                            new ScanBlockItemViewModel(this, x,
                                _cells.Count == 0
                                    ? false
                                    : _cells.Count(y => y.ScanBlock == x) == _cells.Count
                                        ? (bool?)true
                                        : (_cells.Count(y => y.ScanBlock == x) > 0) ? (bool?)null : false, editableGridViewModel,
                                _editableGridViewModel.Model.Grid.ScanBlockAudioDescriptions.SingleOrDefault(sb => sb.ScanBlock == x) ??
                                createScanBlockAudioDescription(x))))
                        .ToList();
        }

        /// <summary>
        /// Adds the new description to the grid model, so opening this sidebar changes the model
        /// for every block that had none.
        /// </summary>
        private ScanBlockAudioDescription createScanBlockAudioDescription(int scanBlock)
        {
            var audioDescription = new ScanBlockAudioDescription()
                {
                    ScanBlock = scanBlock
                };

            _editableGridViewModel.Model.Grid.ScanBlockAudioDescriptions.Add(audioDescription);

            return audioDescription;
        }

        public override string Name => "Scan blocks".T("Grid Editor");

        public string AudioHighlightingTitle =>
            "Scan block audio highlighting".T("Grid Editor");

        /// <summary>
        /// With no cells the pane is disabled, and every item starts unselected.
        /// </summary>
        public bool IsEnabled => _cells.Any();

        public IEnumerable<ScanBlockItemViewModel> Items { get; }

        /// <summary>
        /// Returns null when no item, or more than one item, is true; items in the null state never
        /// count.
        /// </summary>
        public ScanBlockItemViewModel SelectedItem
        {
            get
            {
                var allSelectedItems = this.Items.Where(item => item.IsSelected.HasValue && item.IsSelected.Value);
                if (allSelectedItems.Count() != 1) return null;

                return allSelectedItems.Single();
            }
        }

        [DependsOn("SelectedItem")]
        public string SelectedScanBlockAudioDescription => this.SelectedItem?.AudioDescription ?? string.Empty;

        [DependsOn("SelectedItem")]
        public bool HasSelectedItem => this.SelectedItem != null;

        /// <summary>
        /// Commands are created on first access and cached in their fields.
        /// </summary>
        public ICommand FinishedEditingAudioDescriptionCommand =>
            _finishedEditingAudioDescriptionCommand ?? (_finishedEditingAudioDescriptionCommand = new RelayCommand(o =>
            {
                this.SelectedItem?.FinishedEditingCommand.Execute(o);
            }));
    
        public ICommand EditingAudioDescriptionCommand =>
            _editingAudioDescriptionCommand ?? (_editingAudioDescriptionCommand = new RelayCommand(o =>
            {
                this.SelectedItem?.TextChangedCommand.Execute(o);
            }));

        public void SetScanBlock(int block)
        {
            // The snapshot is taken before the change and handed to the action as its state, so
            // undo can put back each cell's own block.
            var currentScanBlocks = _cells.ToDictionary(c => c, c => c.ScanBlock);
            Action action = () =>
            {
                // Both the action and the undo show scan blocks if they are hidden; neither hides
                // them again.
                if (!_gridEditor.AreScanBlocksVisible)
                {
                    _gridEditor.AreScanBlocksVisible = true;
                }

                foreach (var cell in _cells)
                {
                    cell.ScanBlock = block;
                }
            };

            Action<Dictionary<CellViewModelBase, int>> undo = dictionary =>
            {
                if (!_gridEditor.AreScanBlocksVisible)
                {
                    _gridEditor.AreScanBlocksVisible = true;
                }

                // Keys are copied to a list before the loop assigns blocks.
                foreach (var c in dictionary.Keys.ToList())
                {
                    c.ScanBlock = dictionary[c];
                }
            };

            _gridEditor.EditingContext.DoAction(new SimpleAction<Dictionary<CellViewModelBase, int>>(currentScanBlocks, action, undo, Enumerable.Empty<string>()));
        }

        /// <summary>
        /// Items call this on every selection set, so bindings to SelectedItem and the properties
        /// marked DependsOn it refresh.
        /// </summary>
        public void OnItemIsSelectedChanged()
        {
            NotifyOfPropertyChange("SelectedItem");
        }

        public ICommand PreviewAudioDescriptionCommand =>
            _previewAudioDescriptionCommand ?? (_previewAudioDescriptionCommand = new RelayCommand(o =>
            {
                this.PlayAudioDescription();
            }));

        /// <summary>
        /// Nothing plays when the text is empty. Otherwise the text is announced as a highlight,
        /// using the grid set's locale settings.
        /// </summary>
        private void PlayAudioDescription()
        {
            if (!string.IsNullOrEmpty(this.SelectedScanBlockAudioDescription))
            {
                ServiceContainer.GlobalInstance.GetService<IAuditoryFeedback>().PlayFeedback(AuditoryFeedbackType.AnnounceHighlight,
                    new AudioDescription(_gridEditor.GridSet.Locale.Settings, this.SelectedScanBlockAudioDescription));
            }
        }
    }
}
