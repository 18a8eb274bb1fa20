/*
 * Builds timers that share one tick service and one dispatcher. The factory creates the tick
 * service once and registers it for disposal with itself.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Timers
{
    public class TimerFactory : DisposableBase, ITimerFactory
    {
        private readonly ITimerTickService _timerTickService;
        private readonly IDispatcher _dispatcher;

        public TimerFactory(IDispatcher dispatcher, Func<ITimerTickService> createTickService)
        {
            // The tick service is owned by the factory. Timers created here stop receiving ticks
            // once the factory is disposed.
            _timerTickService = AddDisposable(createTickService());
            _dispatcher = dispatcher;
        }

        public IDurationTimer CreateTimer(TimeSpan duration)
        {
            return new DurationTimer(_timerTickService, _dispatcher, duration);
        }

        public IReversibleTimer CreateReversibleTimer(TimeSpan duration, float multiplier = 1.0f)
        {
            return new ReversibleTimer(_timerTickService, _dispatcher, duration, multiplier);
        }

        public IAdvanceTimer CreateAdvanceTimer(TimeSpan forwardDuration, TimeSpan backwardDuration)
        {
            return new AdvanceTimer(_timerTickService, _dispatcher, forwardDuration, backwardDuration);
        }

        public ICountdownTimer CreateCountDownTimer()
        {
            return new CountdownTimer(_timerTickService, _dispatcher);
        }
    }
}
