/*
 * Drives an elimination processor from switch releases: four group actions pick a group by
 * zero-based index, Escape cancels, and BackOneLevel steps back. Presses and unmapped or cancelled
 * releases do nothing. Handlers are attached in the constructor and detached in Dispose.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors.Elimination;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Connectors
{
    public class SwitchDeviceToEliminationProcessorConnector : IConnector
    {
        private readonly ISwitches _switches;
        private readonly EliminationProcessor _processor;
        private readonly SwitchActionDictionary _switchActions;

        public SwitchDeviceToEliminationProcessorConnector(ISwitches switches, EliminationProcessor processor, SwitchActionDictionary switchActions)
        {
            _switches = switches;
            _processor = processor;
            _switchActions = switchActions;
            _switches.Down += OnDown;
            _switches.Up += OnUp;
        }

        /// <summary>
        /// Presses are ignored; all elimination actions happen on release.
        /// </summary>
        private void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
        }

        private void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            // Group1 to Group4 map to indexes 0 to 3; any other action, including None, matches no
            // case and is ignored.
            switch (_switchActions.GetSwitchAction(e.ButtonIndex, e.IsLongHold))
            {
                case SwitchAction.Group1:
                    _processor.SelectGroup(0);
                    break;
                case SwitchAction.Group2:
                    _processor.SelectGroup(1);
                    break;
                case SwitchAction.Group3:
                    _processor.SelectGroup(2);
                    break;
                case SwitchAction.Group4:
                    _processor.SelectGroup(3);
                    break;
                case SwitchAction.Escape:
                    _processor.Cancel();
                    break;
                case SwitchAction.BackOneLevel:
                    _processor.BackUpOneLevel();
                    break;
            }
        }

        /// <summary>
        /// An external cancel has the same effect as an Escape switch release.
        /// </summary>
        public void Cancel()
        {
            _processor.Cancel();
        }

        public void Dispose()
        {
            _switches.Down -= OnDown;
            _switches.Up -= OnUp;
        }
    }
}
