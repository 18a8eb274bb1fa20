/*
 * Forwards every screen move. A move the condition rejects is replaced by a new args object with a
 * NaN position, the same timestamp and cancellation token, and activation allowed. The caller's
 * original args are not changed.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using System;
using SyreVan.Common;

namespace SyreVan.Grids.Input.Filtering.ScreenFilters
{
    public class ScreenConditionFilter : ScreenFilterBase
    {
        private readonly Func<InputDeviceMoveEventArgs, bool> _condition;

        public ScreenConditionFilter(IScreen screen, Func<InputDeviceMoveEventArgs, bool> condition)
            : base(screen) 
        {
            _condition = condition;
        }

        protected override void OnMove(object sender, InputDeviceMoveEventArgs args)
        {
            if (!_condition.Invoke(args))
            {
                args = new InputDeviceMoveEventArgs(new Point(double.NaN, double.NaN), args.Timestamp, args.CancellationToken, true);
            }
            base.OnMove(sender, args);
        }
    }
}
