/*
 * Keeps a base value for one setting, scales it by a multiplier, clamps it with the supplied
 * function and pushes the result through the setter callback. The multiplier lives in
 * TemporarySettings.Multipliers, so all watchers of the same setting share it. SetSpecificValue
 * sets a new base and resets the multiplier to 1; SetValue applies the stored multiplier times a
 * modifier to that base. A new watcher copies the CurrentValue of an existing watcher for the same
 * setting, or otherwise loads the value from getSetting.
 */
namespace SyreVan.Grids.Input
{
    using System;
    using System.Linq;
    using SyreVan.Grids.Storage.PlugIns.Access;

    public class TemporarySettingWatcher<T> : TemporarySettingWatcher
    {
        private readonly TemporarySettingClamp<T> _clamp;

        private readonly Action<T> _setSetting;

        private readonly Action _resetSetting;

        private T _temporaryValue;

        private T _currentValue;

        public T CurrentValue
        {
            get
            {
                return _currentValue;
            }

            protected set
            {
                // An equal value returns early, so OnCurrentValueChanged is raised only on a real
                // change.
                if (value.Equals(_currentValue))
                {
                    return;
                }

                _currentValue = value;
                OnCurrentValueChanged?.Invoke(this, value);
            }
        }

        public EventHandler<T> OnCurrentValueChanged;

        /// <summary>
        /// A setting with no stored multiplier counts as 1.
        /// </summary>
        private double Multiplier => _settings.Multipliers.TryGetValue(Setting, out var value) ? value : 1;

        internal TemporarySettingWatcher(TemporarySettings settings, TemporarySetting setting, TemporarySettingClamp<T> clamp, Func<T> getSetting, Action<T> setSetting)
            : base(settings, setting)
        {
            _clamp = clamp;
            _setSetting = setSetting;
            _resetSetting = () => SetSpecificValue(getSetting());

            // Unlike TemporarySetting<T>, this search excludes the new instance itself.
            var existingValue = settings.FirstOrDefault(s => s.Setting == setting && s != this) as TemporarySettingWatcher<T>;
            if (existingValue != null)
            {
                SetSpecificValue(existingValue.CurrentValue);
            }
            else
            {
                _resetSetting();
            }
        }

        public override void Reset()
        {
            _resetSetting();
        }

        public void SetValue(double modifier = 1)
        {
            // Example: a stored 1.5 and a modifier of 1.2 give 1.8. The multiplier is rounded to
            // three decimals before clamping.
            var multiplier = Math.Round(Multiplier * modifier, 3);
            // The clamp scales _temporaryValue, the base, not CurrentValue. It may lower the
            // multiplier, and that lowered value is what gets stored, so repeated steps cannot
            // push the stored multiplier past the limit.
            _setSetting(CurrentValue = _clamp(_temporaryValue, ref multiplier, Setting));
            _settings.Multipliers[Setting] = multiplier;
        }

        public void SetSpecificValue(T value)
        {
            // Resetting the shared multiplier also resets it for every other watcher of this
            // setting.
            var multiplier = _settings.Multipliers[Setting] = 1;

            _setSetting(CurrentValue = _clamp(_temporaryValue = value, ref multiplier, Setting));
        }
    }
}
