/*
 * Edits a change-grid-set command whose only parameter is the target grid set name stored in the
 * command's parameters. A combo box offers the user's grid sets by display name, and every change
 * to the name also reaches the command's OnComputerControlWarningChanged.
 */
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class ChangeGridSetCommandParametersViewModel : CommandParametersViewModel
    {
        public string GridSet
        {
            get
            {
                return ChangeGridSetCommandDefinition.GetGridSetName(Command.Model.Parameters);
            }
            set
            {
                ChangeGridSetCommandDefinition.SetGridSetName(Command.Model.Parameters, value);
                NotifyOfPropertyChange(() => GridSet);
            }
        }

        /// <inheritdoc />
        [DependsOn(nameof(GridSet))]
        public override string Summary
        {
            get
            {
                // A null or empty name shows "(not specified)", so a new command reads "Change to
                // (not specified)".
                var displayName = string.IsNullOrEmpty(GridSet) 
                    ? StringTranslator.T("(not specified)", "Grid Editor") 
                    : GridSet;
                return string.Format(StringTranslator.T("Change to {0}", "Grid Editor"), displayName);
            }
        }


        public ChangeGridSetCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            // Options are the grid set display names sorted with the default string comparer; the
            // list is built once here, so grid sets created later appear only when the view model
            // is rebuilt.
            CommandParameterViewModel items = AddItem(new ComboBoxStringCommandParameterEditorViewModel(
                                            () => GridSet,
                                            new ObservableCollection<ComboBoxStringItemViewModel>
                                                (
                                                GridApp.UserGridSets.GetGridSets().Select((g) => { return g.DisplayName; }).OrderBy((x) => { return x; }).Select((x) => new ComboBoxStringItemViewModel(x, x)))));

            // Only iPad gives the combo box a visible label.
            if (PlatformUtility.PlatformType == PlatformType.iPad)
            {
                items.Label = StringTranslator.T("Grid Set", "Grid Editor");
            }

            // Runs on each GridSet change, including undo, and passes true to the command's
            // OnComputerControlWarningChanged.
            AddRemotelyUndoablePropertyChangedEventHandler(() => GridSet, (sender, e) =>
            {
                Command.OnComputerControlWarningChanged(sender, true);
            });
        }
    }
}
