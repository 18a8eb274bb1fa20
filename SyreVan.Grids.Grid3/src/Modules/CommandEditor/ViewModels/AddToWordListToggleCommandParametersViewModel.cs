/*
 * Editor for the toggle command that saves the current sentence into the grid's word list.
 * Location, item index, action and unit are read from and written to the command's parameters.
 * ComboBoxIndex folds location and index into one integer for a single combo box, using two
 * negative sentinels for the next clicked cell and the end of the list. When the word list is
 * sorted, location is forced to the end of the list and the location and toggle editors are left
 * out. Otherwise a handler on ComboBoxIndex adds or removes the action and toggle editors to match
 * the chosen location.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class AddToWordListToggleCommandParametersViewModel : ToggleCommandParametersViewModel
    {
        /// <summary>
        /// Sentinels are negative so they cannot clash with item indexes, which start at 0.
        /// </summary>
        private const int ChooseCellValue = -1;
        private const int EndOfListValue = -2;

        /// <summary>
        /// Stored so OnComboBoxIndexChanged can remove and re-add the same editor instance; it
        /// stays null when the constructor returns early for a sorted word list.
        /// </summary>
        private readonly CommandParameterViewModel _actionEditor;

        public AddToAutoContentLocation Location
        {
            get
            {
                return AddToWordListToggleCommandDefinition.GetLocation(Command.Model.Parameters);
            }
            set
            {
                AddToWordListToggleCommandDefinition.SetLocation(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(Location));
            }
        }

        public int ItemIndex
        {
            get
            {
                return AddToWordListToggleCommandDefinition.GetItemIndex(Command.Model.Parameters);
            }
            set
            {
                AddToWordListToggleCommandDefinition.SetItemIndex(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(ItemIndex));
            }
        }

        public AddToWordListAction Action
        {
            get
            {
                return AddToWordListToggleCommandDefinition.GetInsertAction(Command.Model.Parameters);
            }
            set
            {
                AddToWordListToggleCommandDefinition.SetAction(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(Action));
            }
        }

        public AddToWordListUnit Unit
        {
            get
            {
                return AddToWordListToggleCommandDefinition.GetUnit(Command.Model.Parameters);
            }
            set
            {
                AddToWordListToggleCommandDefinition.SetUnit(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(Unit));
            }

        }

        [DependsOn(nameof(Location), nameof(ItemIndex))]
        public int ComboBoxIndex
        {
            get
            {
                // Example: EndOfAutoContent gives -2 whatever ItemIndex holds;
                // NumberedItemInAutoContent with ItemIndex 4 gives 4.
                switch(Location)
                {
                    case AddToAutoContentLocation.AutoContentCell: return ChooseCellValue;
                    case AddToAutoContentLocation.EndOfAutoContent: return EndOfListValue;
                    default: return ItemIndex;
                }
            }
            set
            {
                // Both sentinel choices reset ItemIndex to 0 so no old index stays in the
                // parameters; any other value is taken as a zero-based word list cell index.
                if(value == EndOfListValue)
                {
                    Location = AddToAutoContentLocation.EndOfAutoContent;
                    ItemIndex = 0;
                }
                else if(value == ChooseCellValue)
                {
                    Location = AddToAutoContentLocation.AutoContentCell;
                    ItemIndex = 0;
                }
                else
                {
                    Location = AddToAutoContentLocation.NumberedItemInAutoContent;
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
                if(Location == AddToAutoContentLocation.NumberedItemInAutoContent)
                {
                    // ItemIndex is zero-based, and GetOrdinalNumberString adds 1 for display.
                    return string.Format(T("Save current sentence to {0}"), GetOrdinalNumberString(ItemIndex));
                }
                if(Location == AddToAutoContentLocation.EndOfAutoContent)
                {
                    return T("Save current sentence to end of word list");
                }
                return T("Save current sentence to a chosen cell");
            }
        }

        public AddToWordListToggleCommandParametersViewModel(CommandViewModel command) : base(command, "")
        {
            // The unit editor is added in both the sorted and unsorted paths below.
            AddItem(new AddToWordListUnitCommandParameterEditorViewModel(() => Unit), T("What to add"), -4);

            var gridEditor = command.EditingContext.GridEditor;
            // For any sorting other than Unsorted, only the end of the list is used: location is
            // set and the inherited toggle editors are removed, and the location combo box, action
            // editor and change handler are never created. A null grid editor skips this and takes
            // the unsorted path.
            if (gridEditor != null && gridEditor.Grid.Model.Grid.WordList.Sorting != WordListSorting.Unsorted)
            {
                Location = AddToAutoContentLocation.EndOfAutoContent;
                Items.Remove(_toggleActionEditor);
                Items.Remove(_indicatorEnabledEditor);
                return;
            }

            // With a null grid editor the paginator is null, and only the two sentinel options are
            // offered.
            var paginator = gridEditor?.Grid.AutoContentPaginators["WordList"];
            var locationOptions = new List<NameValueViewModel<int>>
            {
                new NameValueViewModel<int>(ChooseCellValue, T("Next cell clicked"))
            };
            if(paginator != null)
            {
                // At most 50 numbered options; e.g. 8 word list cells on the grid gives indexes 0
                // to 7, labelled as ordinals 1 to 8.
                locationOptions.AddRange(Enumerable.Range(0, System.Math.Min(50, paginator.AutoContentCellsOnGridCount)).Select(x => new NameValueViewModel<int>(x, GetOrdinalNumberString(x))));
            }
            locationOptions.Add(new NameValueViewModel<int>(EndOfListValue, T("End of word list")));

            AddItem(new ComboBoxIntCommandParameterEditorViewModel(() => ComboBoxIndex, new System.Collections.ObjectModel.ObservableCollection<NameValueViewModel<int>>(locationOptions)), T("Location"), -3);
            _actionEditor = AddItem(new AddToWordListActionCommandParameterEditorViewModel(() => Action), T("Action"), -2);

            // Re-runs the visibility logic each time ComboBoxIndex changes.
            AddRemotelyUndoablePropertyChangedEventHandler<int>(() => ComboBoxIndex, OnComboBoxIndexChanged);

            // Set up initial visibility
            OnComboBoxIndexChanged(this, 0);
        }

        private void OnComboBoxIndexChanged(object sender, int e)
        {
            // All three editors are removed first, so re-adding never duplicates them and the ones
            // kept are appended in a fixed order.
            Items.Remove(_actionEditor);
            Items.Remove(_toggleActionEditor);
            Items.Remove(_indicatorEnabledEditor);
            // The action editor shows only for a location other than the end of the list, and only
            // when the inherited ToggleAction does something.
            if (Location != AddToAutoContentLocation.EndOfAutoContent && ToggleAction != ToggleAction.DoNothing)
            {
                Items.Add(_actionEditor);
            }
            // The toggle and indicator editors apply only when the target is the next clicked
            // cell.
            if (Location == AddToAutoContentLocation.AutoContentCell)
            {
                Items.Add(_toggleActionEditor);
                Items.Add(_indicatorEnabledEditor);
            }
        }

        private static string GetOrdinalNumberString(int index)
        {
            // Converts the zero-based index to a one-based ordinal, so index 0 is formatted as
            // number 1.
            return OrdinalNumberStrings.GetFormattedNumberString(index + 1, T("word list cell"));
        }
    }
}
