/*
 * Edits which word list cell a delete-item toggle command acts on. The choices are "next cell
 * clicked" or a fixed cell position. A single combo box index maps onto two stored parameters,
 * Location and ItemIndex. Each change to that index rebuilds which inherited editors are shown.
 * The toggle-action and indicator editors appear only in chosen-cell mode.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Translation;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class DeleteWordListItemToggleCommandParametersViewModel : ToggleCommandParametersViewModel
    {
        /// <summary>
        /// Sentinel combo value for chosen-cell mode. It is -1 because real item indices start at
        /// 0.
        /// </summary>
        private const int ChooseCellValue = -1;

        public DeleteFromWordListLocation Location
        {
            get
            {
                return DeleteWordListItemToggleCommandDefinition.GetLocation(Command.Model.Parameters);
            }
            set
            {
                DeleteWordListItemToggleCommandDefinition.SetLocation(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(Location));
            }
        }

        public int ItemIndex
        {
            get
            {
                return DeleteWordListItemToggleCommandDefinition.GetItemIndex(Command.Model.Parameters);
            }
            set
            {
                DeleteWordListItemToggleCommandDefinition.SetItemIndex(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(ItemIndex));
            }
        }

        /// <summary>
        /// Folds Location and ItemIndex into one combo value. If Location is ChooseCell, the getter
        /// returns -1. Otherwise it returns ItemIndex. Setting 2 stores
        /// SpecificCellNumberPositional with ItemIndex 2. Setting -1 stores ChooseCell and resets
        /// ItemIndex to 0.
        /// </summary>
        [DependsOn(nameof(Location), nameof(ItemIndex))]
        public int ComboBoxIndex
        {
            get
            {
                if (Location == DeleteFromWordListLocation.ChooseCell)
                {
                    return ChooseCellValue;
                }

                return ItemIndex;
            }
            set
            {
                if (value == ChooseCellValue)
                {
                    Location = DeleteFromWordListLocation.ChooseCell;
                    ItemIndex = 0;
                }
                else
                {
                    Location = DeleteFromWordListLocation.SpecificCellNumberPositional;
                    ItemIndex = value;
                }

                NotifyOfPropertyChange(nameof(ComboBoxIndex));
            }
        }

        [DependsOn(nameof(Location), nameof(ItemIndex))]
        public override string Summary
        {
            get
            {
                // Only positional mode names a cell. Every other location falls through to the
                // chosen-cell text.
                if (Location == DeleteFromWordListLocation.SpecificCellNumberPositional)
                {
                    return string.Format(StringTranslator.T("Delete item in {0}", "Grid Editor"), GetOrdinalNumberString(ItemIndex));
                }

                return StringTranslator.T("Delete item in a chosen cell", "Grid Editor");
            }
        }

        public DeleteWordListItemToggleCommandParametersViewModel(CommandViewModel command)
            : base(command, "")
        {
            {
                var editor = command.EditingContext.GridEditor;
                // With no grid editor, the null-conditional leaves the paginator null, and the
                // list holds only the sentinel entry.
                var wordListPaginator = editor?.Grid.AutoContentPaginators["WordList"];
                var choiceList = new System.Collections.Generic.List<ComponentModel.NameValueViewModel<int>>
                {
                    new ComponentModel.NameValueViewModel<int>(ChooseCellValue, StringTranslator.T("Next cell clicked", "Grid Editor")),
                };

                if (wordListPaginator != null)
                {
                    // Offers at most 50 positions, fewer if the grid has fewer word list cells.
                    // For example, 3 cells add indices 0, 1 and 2 after the sentinel.
                    choiceList.AddRange(Enumerable.Range(0, Math.Min(50, wordListPaginator.AutoContentCellsOnGridCount)).Select(x => new ComponentModel.NameValueViewModel<int>(x, GetOrdinalNumberString(x))));
                }

                AddItem(new ComboBoxIntCommandParameterEditorViewModel(() => ComboBoxIndex, new ObservableCollection<ComponentModel.NameValueViewModel<int>>(choiceList)), StringTranslator.T("Location", "Grid Editor"), -2);

                // Re-runs OnComboBoxIndexChanged on every ComboBoxIndex change so the visible
                // editors follow the mode.
                AddRemotelyUndoablePropertyChangedEventHandler<int>(
                    () => ComboBoxIndex,
                    OnComboBoxIndexChanged);
            }

            // Called once directly so the initial editor list matches the Location already stored
            // in the parameters.
            OnComboBoxIndexChanged(this, 0);
        }

        private void OnComboBoxIndexChanged(object sender, int e)
        {
            // Both editors are removed first so that re-adding them never duplicates them. In
            // positional mode they stay hidden.
            Items.Remove(_toggleActionEditor);
            Items.Remove(_indicatorEnabledEditor);

            switch (Location)
            {
                case DeleteFromWordListLocation.ChooseCell:
                    Items.Add(_toggleActionEditor);
                    Items.Add(_indicatorEnabledEditor);
                    break;
            }
        }

        /// <summary>
        /// Turns a zero-based index into a one-based position, so index 0 is formatted as 1.
        /// </summary>
        private static string GetOrdinalNumberString(int index)
        {
            return OrdinalNumberStrings.GetFormattedNumberString(index + 1, StringTranslator.T("word list cell", "Grid Editor"));
        }
    }
}
