/*
 * Selects on release of the pointer. Every rule comes from ClickActivationStrategyBase; this type
 * only forwards its arguments, including the isTouch flag, to that base.
 */
using System;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    /// <summary>
    /// Implementation of activation when mouse is released
    /// </summary>
    public class OnReleaseActivationStrategy : ClickActivationStrategyBase
    {
        /// <summary>
        /// Adds no state or behaviour of its own.
        /// </summary>
        public OnReleaseActivationStrategy(
            IActivator activator,
            Func<ITarget> highlightedTargetCallback,
            IDurationTimer minimumTimeBetweenSelectionsTimer,
            bool isTouch)
            : base(
                activator,
                highlightedTargetCallback,
                minimumTimeBetweenSelectionsTimer,
                isTouch)
        {
        }
    }
}
