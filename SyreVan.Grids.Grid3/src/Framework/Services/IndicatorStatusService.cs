/*
 * Holds a lock-guarded map from indicator keys to IndicatorStatus values and raises
 * IndicatorStatusChanged with the keys each update touched. SetIndicatorStatus enforces one active
 * indicator per group: setting a key to On, Flashing or BlinkGreenRed resets the other keys in the
 * same group to None. The command-list query combines every key matching any of the commands by
 * keeping the highest status in enum order. WithInitalizedIndicatorStatus seeds the smart button
 * glow key from user settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Scanning;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Access;
using RestCommandDefinition = SyreVan.Grids.Storage.PlugIns.Access.RestCommandDefinition;
using UserSettings = SyreVan.Grids.Storage.Grid3.UserSettings.UserSettings;

namespace SyreVan.Grids.Grid3.Framework.Services
{
    public class IndicatorStatusService : IIndicatorStatusOwner
    {
        /// <summary>
        /// The event is raised outside the lock, carrying every key whose status was written.
        /// </summary>
        public event EventHandler<IndicatorStateChangedEventArgs> IndicatorStatusChanged;

        private readonly object _indicatorsLock = new object();
        /// <summary>
        /// A key that is absent reads as the enum's default value.
        /// </summary>
        private readonly Dictionary<IIndicatorStateKey, IndicatorStatus> _indicators = new Dictionary<IIndicatorStateKey, IndicatorStatus>();

        /// <summary>
        /// The highest status across all matching keys wins, compared by the enum's underlying
        /// values. isRestIndicator becomes true if any matching key with a status above None
        /// belongs to a command with a RestCommandDefinition.
        /// </summary>
        public IndicatorStatus GetIndicatorStatus(List<Command> commands, out bool isRestIndicator)
        {
            isRestIndicator = false;
            var result = IndicatorStatus.None;

            lock (_indicatorsLock)
            {
                foreach (var command in commands)
                {
                    // use this to check all indicators, not just one
                    foreach (var key in _indicators.Keys.Where(i => i.Matches(command)))
                    {
                        // This nested call takes _indicatorsLock again on the same thread, which
                        // lock allows.
                        var status = GetIndicatorStatus(key);
                        if (result < status)
                        {
                            result = status;
                        }

                        isRestIndicator |= command.CommandDefinition is RestCommandDefinition && status > IndicatorStatus.None;
                    }
                }
            }

            return result;
        }

        public IndicatorStatus GetIndicatorStatus(IIndicatorStateKey key)
        {
            lock (_indicatorsLock)
            {
                _indicators.TryGetValue(key, out var value);
                return value;
            }
        }

        public void SetIndicatorStatus(IIndicatorStateKey key, IndicatorStatus value, object sender = null, bool notifyListeners = true)
        {
            var affectedKeys = new List<IIndicatorStateKey>();
            lock (_indicatorsLock)
            {
                // No change
                if (GetIndicatorStatus(key) == value)
                {
                    return;
                }

                // When an indicator changes we must make sure that no other indicators are enabled in the same group
                if (value == IndicatorStatus.On || value == IndicatorStatus.Flashing || value == IndicatorStatus.BlinkGreenRed)
                {
                    // The ToList snapshot is needed because the loop writes to the dictionary.
                    // Groups are matched by reference, and every other key in the group is reset
                    // to None and reported, even if it was already None.
                    foreach (IIndicatorStateKey otherKey in _indicators.Keys.Where(x => !x.Equals(key) && ReferenceEquals(x.Group, key.Group)).ToList())
                    {
                        _indicators[otherKey] = IndicatorStatus.None;
                        affectedKeys.Add(otherKey);
                    }
                }

                _indicators[key] = value;
                affectedKeys.Add(key);
            }

            if (notifyListeners)
            {
                // Listeners see the service itself as the sender when none is given.
                this.IndicatorStatusChanged?.Invoke(sender ?? this, new IndicatorStateChangedEventArgs(affectedKeys));
            }
        }

        /// <summary>
        /// Writes directly, without the lock, group clearing or an event, and returns the same
        /// instance for chaining.
        /// </summary>
        public IndicatorStatusService WithInitalizedIndicatorStatus(UserSettings settings)
        {
            IIndicatorStateKey stateKey = SyreVan.Grids.Storage.PlugIns.Access.CommandDefinitions.SmartButtonGlowCommandDefinition.Instance.ToIndicatorStateKey();
            bool isSmartButtonBacklightEnabled = settings.AccessSettings.SwitchSettings.AccessibleButtonConfig.IsButtonBacklightEnabled;
            _indicators[stateKey] = isSmartButtonBacklightEnabled ? IndicatorStatus.Flashing : IndicatorStatus.None;
            return this;
        }
    }
}
