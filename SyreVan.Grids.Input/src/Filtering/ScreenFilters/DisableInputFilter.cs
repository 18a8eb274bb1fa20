/*
 * Passes each screen move to UserInputFilterHelper.DisableInput together with the InputManager,
 * then forwards the same args object whatever the helper did to it.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.ScreenFilters
{
    public class DisableInputFilter : ScreenFilterBase
    {
        private readonly InputManager _inputManager;

        public DisableInputFilter(IScreen screen, InputManager inputManager)
            : base(screen) 
        {
            _inputManager = inputManager;
        }

        protected override void OnMove(object sender, InputDeviceMoveEventArgs e)
        {
            UserInputFilterHelper.DisableInput(_inputManager, e);
            base.OnMove(sender, e);
        }
    }
}
