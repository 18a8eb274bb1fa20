/*
 * Routes pointer moves, presses and releases to a highlighting strategy and an activation
 * strategy, and finds the target under the pointer. Move hit-tests the targets and picks the
 * current target, then lets the highlighting strategy raise events that this class turns into
 * Highlighter calls. A target running a prolonged command pins the current target: moving
 * elsewhere does not change it, and coming back restarts activation. Per-target subscriptions are
 * kept as detach actions, which are replaced whenever Targets is assigned and run on disposal.
 */
using SyreVan.Common;
using SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Input.Processors.Pointer.HighlightingStrategies;
using SyreVan.Grids.Input.Targets;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Input.Timers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Input.Processors.Pointer
{
    public class ScreenProcessor : ProcessorBase, IScreenProcessor
    {
        private readonly IScreenActivationStrategy _activationStrategy;
        private readonly ScreenHighlightingStrategy _highlightingStrategy;
        private readonly ScreenPointRenderer _screenPointRenderer;
        private readonly AccessDeviceType _accessType;

        private ITarget _targetExecutingProlongedCommand;

        public ITarget HighlightedTarget { get; set; }
        /// <summary>
        /// _actualTarget is whatever lies under the pointer. _currentTarget is that same target,
        /// filtered by whether activation is allowed, and is what gets highlighted.
        /// </summary>
        private ITarget _actualTarget;
        private ITarget _currentTarget;
        private Point _lastPoint;
        private bool _lastPointValid;
        
        private readonly List<Action> _dettachExecuteProlongedCommandActionList = new List<Action>();

        public ScreenProcessor(IScreenActivationStrategy activationStrategy, ScreenHighlightingStrategy highlightingStrategy, ScreenPointRenderer screenPointRenderer,
            Highlighter highlighter, AccessDeviceType accessType)
            : base(highlighter) 
        {
            _activationStrategy = activationStrategy;
            _highlightingStrategy = highlightingStrategy;
            _screenPointRenderer = screenPointRenderer;
            _accessType = accessType;

            AddDisposableEventHandler(h => _highlightingStrategy.HighlightCurrentTarget += h, h => _highlightingStrategy.HighlightCurrentTarget -= h, OnHighlightCurrentTarget);
            AddDisposableEventHandler(h => _highlightingStrategy.ClearHighlight += h, h => _highlightingStrategy.ClearHighlight -= h, OnClearHighlight);
            AddDisposableEventHandler(h => _activationStrategy.MinimumTimeBetweenSelectionTimerExpired += h,
                h => _activationStrategy.MinimumTimeBetweenSelectionTimerExpired -= h, HandleMinimumTimeBetweenSelectionTimerExpired);

            AddDisposeAction(DetachTargetEvents);
        }

        public override TargetCollection Targets
        {
            get { return base.Targets; }
            set
            {
                // Handlers on the old collection are removed before it is replaced, so old targets
                // stop updating the prolonged-command state.
                DetachTargetEvents();
                base.Targets = value;
                AttachTargetEvents();
            }
        }
    
        private void HandleMinimumTimeBetweenSelectionTimerExpired(object sender, EventArgs e)
        {
            // Replays the last valid point, so a target hidden while activation was blocked
            // becomes current again without the pointer moving.
            if (InputManager.Current?.IsEnabled == true)
            {
                Move(_lastPoint, DateTime.Now, true);
            }
        }        

        private ITarget GetTargetAtPoint(Point point)
        {
            // Only targets that this access type can activate and that contain the point are
            // counted. Overlapping hits resolve to the highest ZIndex, and a null Targets gives
            // null.
            return Targets?.Where(target => target.IsActivatable(_accessType))
                .Where(target => target.ScreenBounds.Contains(point))
                .OrderByDescending(target => target.ZIndex).FirstOrDefault();
        }

        public void Move(Point point, DateTime timestamp, bool allowActivation = true)
        {
            // NaN coordinates mark an invalid point; the last valid point is kept so it can be
            // replayed when the selection interval ends.
            _lastPointValid = !double.IsNaN(point.X) && !double.IsNaN(point.Y);

            if (_lastPointValid)
            {
                _lastPoint = point;
            }

            var actualTarget = GetTargetAtPoint(point);
            
            // only restart timer if the target is the same we're already executing!
            var targetExecutingProlongedCommand = _targetExecutingProlongedCommand;
            // Restart example: target A runs a prolonged command and the pointer moved to B, so
            // _actualTarget is B. When the pointer is back over A, activation is reset so A can be
            // selected again.
            bool restart = targetExecutingProlongedCommand != null && targetExecutingProlongedCommand != _actualTarget &&
                           actualTarget == targetExecutingProlongedCommand;

            if (restart)
            {
                _activationStrategy.ResetLastActivation();
            }

            // While the strategy refuses activation, the current target becomes null unless this
            // move is a restart.
            var newTarget = (_activationStrategy.CanActivate() || restart) ? actualTarget : null;

            // This reads as (changed && no prolonged command) || restart, so during a prolonged
            // command only a restart moves the current target.
            if (_currentTarget != newTarget && targetExecutingProlongedCommand == null || restart)
            {
                var args = new TargetChangingEventArgs(_currentTarget, newTarget, true);
                _activationStrategy.OnCurrentTargetChanging(args);
                _currentTarget = newTarget;
            }

            _actualTarget = actualTarget;

            _highlightingStrategy.Move();

            if (_screenPointRenderer != null)
            {
                _screenPointRenderer.Move(point);
            }

            var delayedActivationStrategy = _activationStrategy as IDwellActivationStrategy;
            if (delayedActivationStrategy != null)
            {
                delayedActivationStrategy.IsEnabled = allowActivation;
            }
        }

        public void Down(DateTime timestamp)
        {
            _highlightingStrategy.Down();
            _activationStrategy.OnDown(timestamp);
        }
        
        public void Up(DateTime timestamp)
        {
            _activationStrategy.OnUp(timestamp);
            _highlightingStrategy.Up();
        }

        public bool CanActivate(DateTime timeStamp)
        {
            return _activationStrategy.CanActivate();
        }

        private void OnClearHighlight(object sender, EventArgs e)
        {
            Highlight(null);
        }

        private void OnHighlightCurrentTarget(object sender, EventArgs e) {
            // A target running a prolonged command keeps the highlight even when the pointer is
            // elsewhere.
            Highlight(_targetExecutingProlongedCommand ?? _currentTarget);
        }

        private void Highlight(ITarget target)
        {
            var args = new TargetChangingEventArgs(HighlightedTarget, target, _lastPointValid);
            // The activation strategy sees the change first and may set Cancel. KeepCurrent leaves
            // the highlight untouched; Clear removes it without highlighting the new target.
            _activationStrategy.OnHighlightedTargetChanging(args);
            if (HighlightedTarget != target && args.Cancel != CancelTargetChanging.KeepCurrent)
            {
                if (HighlightedTarget != null)
                {
                    // The old target is cleared only if it implements IHighlightable, because
                    // OfType filters out anything else.
                    Highlighter.ClearHighlights(new[] { HighlightedTarget }.OfType<IHighlightable>());
                }
                if (args.NewTarget == null || args.Cancel == CancelTargetChanging.Clear)
                {
                    HighlightedTarget = null;
                    return;
                }
                HighlightedTarget = args.NewTarget;
                // For a repeat, HighlightedTarget is updated without asking the Highlighter to
                // draw again.
                if (!args.IsRepeat)
                {
                    Highlighter.Highlight(args.NewTarget, 0, false, true);
                }
            }
        }

        private void OnExecutingProlongedCommand(ITarget target)
        {
            // The field follows whichever target last raised the event. It becomes null when that
            // target reports no prolonged command.
            _targetExecutingProlongedCommand = target.IsExecutingProlongedCommand ? target : null;
            if (_targetExecutingProlongedCommand != null)
            {
                // Pinning both fields to the running target means the next Move sees no restart
                // while the pointer stays on it.
                _currentTarget = _actualTarget = _targetExecutingProlongedCommand;
            }
        }

        private void AttachTargetEvents()
        {
            lock (_dettachExecuteProlongedCommandActionList)
            {
                // we're replacing them all anyway...
                DetachTargetEvents();
                foreach (var target in Targets ?? Enumerable.Empty<ITarget>())
                {
                    // Each handler captures its own target, and its removal is stored so
                    // DetachTargetEvents undoes exactly these subscriptions.
                    EventHandler handler = (s, e) => OnExecutingProlongedCommand(target);
                    _dettachExecuteProlongedCommandActionList.Add(() => target.ExecutingProlongedCommandChanged -= handler);

                    target.ExecutingProlongedCommandChanged += handler;
                }
            }
        }

        private void DetachTargetEvents()
        {
            lock (_dettachExecuteProlongedCommandActionList)
            {
                foreach (var action in _dettachExecuteProlongedCommandActionList)
                {
                    action();
                }
                _dettachExecuteProlongedCommandActionList.Clear();
            }
        }
    }
}
