/*
 * Hands every target activation to UserInputFilterHelper.DisableInput with the InputManager.
 * EventFilterBase then forwards the activation only if the args are not cancelled afterwards.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.EventFilters
{
    public class DisableEventFilter : EventFilterBase
    {
        private readonly InputManager _inputManager;

        public DisableEventFilter(ITargetActivator targetActivator, InputManager inputManager)
            : base(targetActivator)
        {
            _inputManager = inputManager;
        }

        /// <summary>
        /// This runs before forwarding, so any cancel set here stops the event.
        /// </summary>
        protected override void TargetActivated(ActivateTargetEventArgs e)
        {
            UserInputFilterHelper.DisableInput(_inputManager, e);
        }
    }
}
