/*
 * Passes each axis position change to UserInputFilterHelper.DisableInput together with the
 * InputManager before forwarding it, so the helper acts on the same args object that downstream
 * listeners then receive.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.AxesFilters
{
    public class DisableInputFilter : AxesFilterBase
    {
        private readonly InputManager _inputManager;

        public DisableInputFilter(IAxes axes, InputManager inputManager)
            : base(axes) 
        {
            _inputManager = inputManager;
        }

        protected override void OnPositionChanged(object sender, InputDeviceAxisEventArgs e)
        {
            UserInputFilterHelper.DisableInput(_inputManager, e);
            base.OnPositionChanged(sender, e);
        }
    }
}
