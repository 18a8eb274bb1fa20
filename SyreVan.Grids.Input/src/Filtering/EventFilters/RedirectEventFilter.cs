/*
 * Lets a pending input redirection take over target activations. When
 * InputRedirection.RedirectInput is set, the activation calls that delegate and is marked
 * Redirected instead of going on as usual.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.EventFilters
{
    public class RedirectEventFilter : EventFilterBase
    {
        private readonly InputManager _inputManager;

        public RedirectEventFilter(ITargetActivator targetActivator, InputManager inputManager)
            : base(targetActivator)
        {
            _inputManager = inputManager;
        }

        protected override void TargetActivated(ActivateTargetEventArgs e)
        {
            // A null delegate means no redirection is pending, and the activation is left
            // untouched.
            if (_inputManager.InputRedirection.RedirectInput != null)
            {
                _inputManager.InputRedirection.RedirectInput();
                e.SetCancelReason(InputCancelReason.Redirected);
            }
        }
    }
}
