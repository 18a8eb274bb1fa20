/*
 * Keeps an indicator's on/off state, and the colour of its target, in step with an indicator
 * status owner. The constructor subscribes to the owner's IndicatorStatusChanged event. If the
 * indicator is also a target with content, it also subscribes to that content's
 * CommandsForExecuteChanged event, giving both add and remove delegates to the base class. The
 * handlers only react to later events, so Initialize must be called once to push the current
 * state. Both event paths end in OnIndicatorStatusChanged, which asks the owner for a status and
 * turns the indicator on or off to match.
 */
using System;
using System.Collections.Generic;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Input.Indicators
{
    public class IndicatorEventListener : DisposableBase
    {
        private readonly IIndicator _indicator;
        private readonly IIndicatorTarget _indicatorTarget;
        private readonly IIndicatorStatusOwner _indicatorStatusOwner;
        private readonly IIndicatorTargetContent _indicatorTargetContent;

        public IndicatorEventListener(IIndicatorStatusOwner indicatorStatusOwner, IIndicator indicator)
        {
            _indicatorStatusOwner = indicatorStatusOwner;
            // The cast leaves _indicatorTarget null when the indicator does not implement
            // IIndicatorTarget, and every later target step depends on that.
            _indicatorTarget = (_indicator = indicator) as IIndicatorTarget;
            AddDisposableEventHandler<EventHandler<IndicatorStateChangedEventArgs>>(h => { indicatorStatusOwner.IndicatorStatusChanged += h; }, h => { indicatorStatusOwner.IndicatorStatusChanged -= h; }, OnIndicatorStatusChanged);

            // The content subscription exists only for an indicator that is a target with non-null
            // content, which also keeps OnCommandsForExecuteChanged from running otherwise.
            if ((_indicatorTargetContent = _indicatorTarget?.IndicatorTargetContent) != null)
            {
                AddDisposableEventHandler(h => { _indicatorTargetContent.CommandsForExecuteChanged += h; }, h => { _indicatorTargetContent.CommandsForExecuteChanged -= h; }, OnCommandsForExecuteChanged);
            }
        }

        internal void Initialize()
        {
            if (_indicatorTargetContent != null)
            {
                // If indicator is attached to a target, ensure the indicator is in sync with the associated target.

                OnCommandsForExecuteChanged(null, EventArgs.Empty);
            }

            // Ensure the indicator is in sync with its linked commands.

            OnIndicatorStatusChanged(null, null);
        }

        private void OnIndicatorStatusChanged(object sender, IndicatorStateChangedEventArgs args)
        {
            // The indicator's commands are fetched again on every call, so the check and the
            // status always use its current commands.
            List<Storage.Grid3.Common.Command> indicatorCommands = _indicator.GetIndicatorCommands();

            // A null args, as passed by Initialize, forces an update. Otherwise the update goes
            // ahead only when a changed key matches one of this indicator's commands.
            if (args != null && !args.HasChanged(indicatorCommands))
            {
                // Only update the indicator if its enabled commands have changed
                return;
            }

            bool isRestIndicator;

            IndicatorStatus state = _indicatorStatusOwner.GetIndicatorStatus(indicatorCommands, out isRestIndicator);

            // Locked turns the indicator on in its locked form, and Selectable and
            // CurrentSelection turn it on unlocked. Every other status turns it off.
            switch (state)
            {
                case IndicatorStatus.Selectable:
                case IndicatorStatus.CurrentSelection:
                case IndicatorStatus.Locked:
                    _indicator.TurnOn(state == IndicatorStatus.Locked, isRestIndicator);
                    break;

                default:
                    _indicator.TurnOff();
                    break;
            }

            if (_indicatorTarget != null)
            {
                // The target colour is mapped from the status even when the indicator has been
                // turned off.
                _indicatorTarget.IndicatorTargetColor = state.ToIndicatorTargetColour();
            }
        }

        private void OnCommandsForExecuteChanged(object sender, EventArgs c)
        {
            IIndicatorStateKey indicatorStateKey = _indicatorTarget.GetIndicatorStateKey();

            // A null key means the target has nothing to execute, so the indicator goes dark and
            // the target colour is cleared.
            if (indicatorStateKey == null)
            {
                _indicator.TurnOff();

                if (_indicatorTarget != null)
                {
                    _indicatorTarget.IndicatorTargetColor = Common.Colors.Transparent;
                }
            }
            else
            {
                // The key is wrapped as a change so that the update runs only when the key matches
                // one of the indicator's commands.
                OnIndicatorStatusChanged(null, new IndicatorStateChangedEventArgs(indicatorStateKey));
            }
        }
    }
}
