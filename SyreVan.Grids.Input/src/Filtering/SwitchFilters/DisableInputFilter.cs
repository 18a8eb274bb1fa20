/*
 * Passes every switch Down and Up to UserInputFilterHelper.DisableInput with the InputManager,
 * then forwards the same args object. Both halves of a press go through the same helper.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    public class DisableInputFilter : SwitchFilterBase
    {
        private readonly InputManager _inputManager;

        public DisableInputFilter(ISwitches switches, InputManager inputManager)
            : base(switches) 
        {
            _inputManager = inputManager;
        }

        protected override void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            UserInputFilterHelper.DisableInput(_inputManager, e);
            base.OnDown(sender, e);
        }

        protected override void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            UserInputFilterHelper.DisableInput(_inputManager, e);
            base.OnUp(sender, e);
        }
    }
}
