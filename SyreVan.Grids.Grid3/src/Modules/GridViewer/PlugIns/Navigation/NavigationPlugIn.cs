/*
 * Keeps the indicators of the set-home-grid and set-keyboard-grid commands in step with the grid
 * set's current home and keyboard grid names, and applies changes to those names. The constructor
 * subscribes to changes of both properties, then calls each handler once with the current value.
 * ChangeHomeGrid and ChangeKeyboardGrid write a new name only when it differs, then enable
 * modification on the prediction plug-in. The subscribed handlers then mark the matching indicator
 * available.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Navigation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation
{
    public class NavigationPlugIn : PlugInBase
    {
        public NavigationPlugIn(IPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
        {
            GridSetViewModel gridSetViewModel = gridViewer.GridSet;
            AddPropertyChangedEventHandler(() => gridSetViewModel.HomeGridName, OnHomeGridNameChanged);
            // This immediate call seeds the indicator for the starting value. Without it, the
            // indicator would stay unset until the first change.
            OnHomeGridNameChanged(this, gridSetViewModel.HomeGridName);
            AddPropertyChangedEventHandler(() => gridSetViewModel.KeyboardGridName, OnKeyboardGridNameChanged);
            OnKeyboardGridNameChanged(this, gridSetViewModel.KeyboardGridName);
        }

        private void OnHomeGridNameChanged(object sender, string newValue)
        {
            // Marks as available the indicator whose key matches set-home-grid commands naming
            // newValue as their grid.
            GridViewer.SetIndicatorStatus(CreateHomeGridIndicatorStateKey(newValue), IndicatorStatus.Available);
        }

        internal CommandExecutionResult ChangeHomeGrid(string homeGridName)
        {
            // An equal name skips the write, so re-selecting the current home grid leaves the grid
            // set untouched and does not enable modification on the prediction plug-in.
            if (GridViewer.GridSet.HomeGridName != homeGridName)
            {
                GridViewer.GridSet.HomeGridName = homeGridName;
                GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>().EnableModification();
            }

            return new CommandExecutionResult();
        }

        private void OnKeyboardGridNameChanged(object sender, string newValue)
        {
            GridViewer.SetIndicatorStatus(CreateKeyboardGridIndicatorStateKey(newValue), IndicatorStatus.Available);
        }

        internal CommandExecutionResult ChangeKeyboardGrid(string keyboardGridName)
        {
            // Uses the same guard as ChangeHomeGrid. Both methods return an empty result whether
            // or not anything changed.
            if (GridViewer.GridSet.KeyboardGridName != keyboardGridName)
            {
                GridViewer.GridSet.KeyboardGridName = keyboardGridName;
                GridViewer.PlugInManager.GetPlugIn<PredictionPlugIn>().EnableModification();
            }
            return new CommandExecutionResult();
        }

        internal static CommandDefinitionIndicatorStateKey<string> CreateHomeGridIndicatorStateKey(string homeGridName)
        {
            // The key pairs the set-home-grid command definition with a selector that reads a
            // command's grid-name parameter, and uses homeGridName as the value to match.
            return new CommandDefinitionIndicatorStateKey<string>(SetHomeGridCommandDefinition.Instance, c => BaseGridNameCommandDefinition.GetGridName(c.Parameters), homeGridName);
        }

        internal static CommandDefinitionIndicatorStateKey<string> CreateKeyboardGridIndicatorStateKey(string keyboardGridName)
        {
            return new CommandDefinitionIndicatorStateKey<string>(SetKeyboardGridCommandDefinition.Instance, c => BaseGridNameCommandDefinition.GetGridName(c.Parameters), keyboardGridName);
        }
    }
}
