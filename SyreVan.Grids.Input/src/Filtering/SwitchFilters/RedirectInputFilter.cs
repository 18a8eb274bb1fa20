/*
 * Gives a pending input redirection priority over switch presses. When
 * InputRedirection.RedirectInput is set, the press calls it and is marked Redirected. A Down that
 * triggers a redirect is still forwarded, cancelled, but its matching Up is swallowed entirely.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    public class RedirectInputFilter : SwitchFilterBase
    {
        private readonly InputManager _inputManager;
        private readonly bool _ignoreUpInterupts;
        /// <summary>
        /// Set by a redirect and cleared by the next Down. While it is set, every Up is dropped
        /// instead of forwarded.
        /// </summary>
        private bool _ignoreNextUp;

        public RedirectInputFilter(ISwitches switches, InputManager inputManager, bool ignoreUpInterupts = false) : base(switches)
        {
            _inputManager = inputManager;
            _ignoreUpInterupts = ignoreUpInterupts;
        }


        protected override void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            _ignoreNextUp = false;
            RedirectInput(e);
            base.OnDown(sender, e);
        }

        protected override void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (!_ignoreNextUp)
            {
                // With ignoreUpInterupts false, an Up can itself trigger the redirect. That Up is
                // still forwarded, cancelled, because _ignoreNextUp was read before RedirectInput
                // set it.
                if (!_ignoreUpInterupts)
                {
                    RedirectInput(e);
                }
                base.OnUp(sender, e);
            }
        }


        private void RedirectInput(InputEventArgs e)
        {
            if (_inputManager.InputRedirection.RedirectInput != null)
            {
                _inputManager.InputRedirection.RedirectInput();
                e.SetCancelReason(InputCancelReason.Redirected);
                _ignoreNextUp = true;
            }
        }
    }
}
