/*
 * Keeps registered input processors supplied with targets. Each TargetsAvailable event from the
 * target provider, or an explicit InitialiseTargets call, rebuilds the target list and hands it to
 * each observer whose device type the event reports as changed. Each TargetObserver narrows the
 * list by its fixed targets, its workspace flag and the device's rest state before setting the
 * processor's Targets. Alongside this, it keeps one IndicatorEventListener per indicator target
 * and disposes listeners for indicators that have gone. Listeners for fixed targets are tracked
 * separately and kept until disposal. All shared collections are guarded by one lock, while
 * listener initialization and processor updates run after it is released.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Targets;
using SyreVan.ComponentModel;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Input.Processors
{
    //----
    // This class monitors ITargetProvider to notify a set of processors when
    // targets become available, filtering them by the rest state of each device type.
    //
    // It has a collection of observers and implements separate target and indicator
    // observers.
    //----
    public class ProcessorTargetPopulator : DisposableBase
    {
        private readonly ITargetProvider _targetProvider;
        private readonly IRestStateService _restStateService;
        private readonly IIndicatorStatusOwner _indicatorStatusOwner;
        /// <summary>
        /// Guards _targetObservers and both listener dictionaries; registration, refresh and
        /// disposal all take it.
        /// </summary>
        private readonly object _collectionLock = new object();
        private readonly List<TargetObserver> _targetObservers = new List<TargetObserver>();
        /// <summary>
        /// Listeners for indicators among the provider's current targets, reconciled on every
        /// refresh.
        /// </summary>
        private readonly Dictionary<IIndicator, IDisposable> _indicatorEvents = new Dictionary<IIndicator, IDisposable>();
        /// <summary>
        /// Listeners for indicators named in fixed target lists; entries are only added here and
        /// are disposed only in OnDispose.
        /// </summary>
        private readonly Dictionary<IIndicator, IDisposable> _fixedIndicatorEvents = new Dictionary<IIndicator, IDisposable>();

        public ProcessorTargetPopulator(
            ITargetProvider targetProvider,
            IRestStateService restStateService,
            IIndicatorStatusOwner indicatorStatusOwner)
        {
            _targetProvider = targetProvider;
            _restStateService = restStateService;
            _indicatorStatusOwner = indicatorStatusOwner;
            AddDisposableEventHandler<EventHandler<AccessTypeEventArgs>>(h => _targetProvider.TargetsAvailable += h, h => _targetProvider.TargetsAvailable -= h, OnTargetsAvailable);
        }

        /// <summary>
        /// Registers a processor for one device type; it receives no targets now, only on the next
        /// refresh. A non-null fixedTargets replaces the provider's targets for this observer. Each
        /// indicator in it that no earlier fixed list contained gets its own listener, so an
        /// indicator shared by two observers has a single listener.
        /// </summary>
        public void AddTargetObserver(IInputProcessor processor, AccessDeviceType deviceType, bool includeWorkspaceInTargets = true, IEnumerable<ITarget> fixedTargets = null)
        {
            List<IndicatorEventListener> newLoaded = new List<IndicatorEventListener>();

            // The lock prevents adding in the middle of a disposal of the target observers.
            lock (_collectionLock)
            {
                _targetObservers.Add(new TargetObserver(processor, deviceType, includeWorkspaceInTargets, fixedTargets));
                if (fixedTargets is not null)
                {
                    // Indicator Targets for the fixedTargets of this observer.
                    var newObservables = fixedTargets.OfType<IIndicator>().Except(_fixedIndicatorEvents.Keys).ToList();

                    foreach (var indicator in newObservables)
                    {
                        IndicatorEventListener ob = new IndicatorEventListener(_indicatorStatusOwner, indicator);
                        _fixedIndicatorEvents.Add(indicator, ob);
                        newLoaded.Add(ob);
                    }
                }
            }

            // Doing this outside of the lock should be ok.
            foreach (var ob in newLoaded)
            {
                // Runs after the lock is released, as the listener initializations in
                // OnTargetsAvailable do, so no Initialize work happens while the lock is held.
                ob.Initialize();
            }
        }

        /// <summary>
        /// Forces a refresh with a null device-type list; HasChangedForDeviceType decides which
        /// observers a null list reaches.
        /// </summary>
        public void InitialiseTargets()
        {
            OnTargetsAvailable(this, new AccessTypeEventArgs((IEnumerable<AccessDeviceType>)null));
        }

        private void OnTargetsAvailable(object sender, AccessTypeEventArgs e)
        {
            var actions = new List<Action>();
            lock (_collectionLock)
            {
                // Called once per refresh; the same result feeds indicator reconciliation and
                // every observer update.
                var targets = _targetProvider.CreateTargets();
                var targetIndicators = targets.OfType<IIndicator>().ToList();

                // Keep IndicatorEventListeners up to date.  Dispose ones we are no longer using and
                // create new ones for Indicators we aren't monitoring yet.
                //
                foreach (var indicator in _indicatorEvents.Keys.Except(targetIndicators))
                {
                    _indicatorEvents[indicator].Dispose();
                    _indicatorEvents.Remove(indicator);
                }
                
                foreach (var indicator in targetIndicators.Except(_indicatorEvents.Keys))
                {
                    var indicatorEventListener = new IndicatorEventListener(_indicatorStatusOwner, indicator);
                    // Only initialization is deferred until after the lock. The listener is stored
                    // right away, so a refresh that runs next sees it and does not create a second
                    // one.
                    actions.Add(() => indicatorEventListener.Initialize());
                    _indicatorEvents.Add(indicator, indicatorEventListener);
                }

                //
                // Apply OnTargetsAvailable to all target observers
                //
                foreach (var observer in _targetObservers.Where(o => e.HasChangedForDeviceType(o.DeviceType)))
                {
                    // The rest state is read when the action runs outside the lock, not when it is
                    // queued. Indicator actions were queued first, so every new listener is
                    // initialized before any processor is updated, and observers follow in
                    // registration order.
                    actions.Add(() => observer.UpdateTargets(targets, _restStateService.GetRestState(observer.DeviceType)));
                }

            }

            // 
            // Broadcast Indicator Events and OTA to the target observers OUTSIDE of the lock
            //
            foreach (var action in actions)
            {
                // An exception thrown by one action stops the remaining ones in this refresh.
                action.Invoke();
            }
        }

        /// <summary>
        /// Disposes both kinds of indicator listener and forgets every observer, under the lock so
        /// this cannot interleave with registration or a refresh.
        /// </summary>
        protected override void OnDispose()
        {
            lock (_collectionLock)
            {
                foreach (var observable in _indicatorEvents.Values.Concat(_fixedIndicatorEvents.Values))
                {
                    observable.Dispose();
                }
                _fixedIndicatorEvents.Clear();
                _indicatorEvents.Clear();
                _targetObservers.Clear();
            }
        }

        private class TargetObserver
        {
            private readonly IInputProcessor _processor;
            private readonly bool _includeWorkspaceInTargets;
            private readonly IEnumerable<ITarget> _fixedTargets;

            internal AccessDeviceType DeviceType { get; }

            internal TargetObserver(IInputProcessor processor, AccessDeviceType deviceType, bool includeWorkspaceInTargets, IEnumerable<ITarget> fixedTargets)
            {
                _processor = processor;
                DeviceType = deviceType;
                _includeWorkspaceInTargets = includeWorkspaceInTargets;
                _fixedTargets = fixedTargets;
            }

            /// <summary>
            /// Example: with fixed targets [A, B], workspace excluded and isResting true, the
            /// processor gets those of A and B that are not workspace and are rest cells for
            /// DeviceType. The provider's targets are ignored entirely whenever fixed targets
            /// exist.
            /// </summary>
            internal void UpdateTargets(IEnumerable<ITarget> targetProviderTargets, bool isResting)
            {
                IEnumerable<ITarget> targets = _fixedTargets ?? targetProviderTargets;
                if (!_includeWorkspaceInTargets)
                {
                    targets = targets.Where(t => !t.IsWorkspace);
                }
                if (isResting)
                {
                    targets = targets.Where(t => t.IsRestCell(DeviceType));
                }
                _processor.Targets = new TargetCollection(targets);
            }
        }
    }
}
